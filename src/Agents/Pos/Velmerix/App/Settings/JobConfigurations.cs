using Agents.Pos.Core.Jobs.Configurations;

namespace Agents.Pos.Velmerix.App.Settings
{
    /// <summary>
    /// Расписание задач ядра; задача без настройки не запускается
    /// </summary>
    public class JobConfigurations
    {
        public SimpleJobConfiguration HttpPingJob { get; set; }

        public SimpleJobConfiguration CompressLogJob { get; set; }

        public ReservePromocodeJobConfiguration ReservePromocodeJob { get; set; }

        public SimpleJobConfiguration SendMetricsJob { get; set; }

        public SimpleJobConfiguration GetFastNotificationsJob { get; set; }

        public ExpiredOrdersCleanerJobConfiguration ExpiredOrdersCleanerJob { get; set; }

        public SimpleJobConfiguration LargeGuestSyncronizationJob { get; set; }

        public SimpleJobConfiguration SmallGuestSyncronizationJob { get; set; }

        public SimpleJobConfiguration SyncSettingsJob { get; set; }
    }
}
