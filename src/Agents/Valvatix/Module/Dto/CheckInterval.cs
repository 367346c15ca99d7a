/*
 * Holds the current poll period for new commands: either the constant base value given at
 * construction or a temporary one with an expiry time.
 */
using System;

namespace Agents.Valvatix.Module.Dto
{
    public class CheckInterval
    {
        private readonly TimeSpan baseCheckInterval;

        public TimeSpan Interval { get; private set; }

        /// <summary>
        /// Null for a constant interval. E.g. SetTemporary(5 s, 10:01) makes the daemon poll every
        /// 5 s until its first tick at or after 10:01, when it calls ResetToDefaults.
        /// </summary>
        public DateTime? ValidUntil { get; private set; }

        public CheckInterval(TimeSpan baseCheckInterval)
        {
            this.baseCheckInterval = baseCheckInterval;
            ResetToDefaults();
        }

        public void ResetToDefaults()
        {
            SetConstant(baseCheckInterval);
        }

        public void SetTemporary(TimeSpan interval, DateTime validUntil)
        {
            Interval = interval;
            ValidUntil = validUntil;
        }

        public void SetConstant(TimeSpan checkInterval)
        {
            Interval = checkInterval;
            ValidUntil = null;
        }
    }
}
