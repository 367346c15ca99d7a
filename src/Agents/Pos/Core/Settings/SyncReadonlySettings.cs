using System;

namespace Agents.Pos.Core.Settings
{
    /// <summary>
    /// Настройки, полученные из BO, но которые нельзя менять
    /// </summary>
    public class SyncReadonlySettings
    {
        /// <summary>
        /// Nullable and set only in the constructor.
        /// </summary>
        public DateTime? LastFullSyncTimestamp { get; }

        public SyncReadonlySettings(
            DateTime? lastFullSyncTimestamp
            )
        {
            LastFullSyncTimestamp = lastFullSyncTimestamp;
        }
    }
}
