using System;

namespace Agents.Pos.Velmerix.App.Settings
{
    public class ConnectionSettings
    {
        public string AuthUri { get; set; }

        public string PosApiV2Uri { get; set; }

        public string PosApiV2ApiSubPath { get; set; }

        public string PosApiV2PingSubPath { get; set; }

        public string OfflineApiUri { get; set; }

        public string SettingsApiUri { get; set; }

        public string WebAppUri { get; set; }

        public TimeSpan AsyncRequestTimeout { get; set; }

        public TimeSpan SyncRequestTimeout { get; set; }

        public TimeSpan PaymentSyncRequestTimeout { get; set; }
    }
}
