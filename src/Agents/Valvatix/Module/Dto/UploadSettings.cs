/*
 * Two immutable value holders: UploadSettings, with a portion size, a delay between portions and
 * an optional bandwidth limit, and UploadSpeed, with an optional bandwidth and an integer
 * inter-portion delay.
 */
using System;
using Agents.Valvatix.Module.Logging;

namespace Agents.Valvatix.Module.Dto
{
    public class UploadSettings
    {
        /// <summary>
        /// Builds a new instance on every access, with 1024-byte portions, a 100 ms delay and
        /// MaxBandWidthInBytes left null.
        /// </summary>
        public static UploadSettings Default => new UploadSettings(1024, TimeSpan.FromMilliseconds(100));

        public int MaxPortionSizeInBytes { get; }

        public TimeSpan UploadPortionDelay { get; }

        public int? MaxBandWidthInBytes { get; }

        public UploadSettings(int maxPortionSizeInBytes, TimeSpan uploadPortionDelay, int? maxBandWidthInBytes = null)
        {
            MaxPortionSizeInBytes = maxPortionSizeInBytes;
            UploadPortionDelay = uploadPortionDelay;
            MaxBandWidthInBytes = maxBandWidthInBytes;
        }
    }

    public class UploadSpeed
    {
        public UploadSpeed(int? maxBandwidth, int interPortionDelay)
        {
            MaxBandwidth = maxBandwidth;
            InterPortionDelay = interPortionDelay;
        }

        public int? MaxBandwidth { get; }

        public int InterPortionDelay { get; }
    }
}
