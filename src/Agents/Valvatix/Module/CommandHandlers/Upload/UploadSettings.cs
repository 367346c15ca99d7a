using Newtonsoft.Json;

namespace Agents.Valvatix.Module.CommandHandlers.Upload
{
    public class UploadSettings
    {
        [JsonProperty("MaxBandwidth")] public int? MaxBandwidth { get; }

        [JsonProperty("MaxPortionSize")] public int? MaxPortionSize { get; }

        [JsonProperty("InterPortionDelay")] public int InterPortionDelay { get; }

        public UploadSettings(int? maxPortionSize, int interPortionDelay = 0, int? maxBandwidth = null)
        {
            MaxPortionSize = maxPortionSize;
            InterPortionDelay = interPortionDelay;
            MaxBandwidth = maxBandwidth;
        }
    }
}
