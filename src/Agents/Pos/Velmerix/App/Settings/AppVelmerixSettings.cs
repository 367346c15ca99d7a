using Agents.Pos.Core.StoredItems;
using Agents.Pos.Velmerix.Rk.Bll.Settings;

namespace Agents.Pos.Velmerix.App.Settings
{
    /// <summary>
    /// Настройки агента Velmerix (VelmerixAppSettings.json)
    /// </summary>
    public class AppVelmerixSettings
    {
        public string RestaurantId { get; set; }

        public string ExternalId { get; set; }

        public string Pin { get; set; }

        public bool PreferFastAnonymous { get; set; }

        public bool UseXmlCheques { get; set; }

        public string OfflineFailedPrechequeText { get; set; }

        public ConnectionSettings ConnectionSettings { get; set; }

        public JobConfigurations JobConfigurations { get; set; }

        public RkAppSettings Rk { get; set; }

        /// <summary>
        /// Настройки организации до первой синхронизации с сервером
        /// </summary>
        public OrganizationStoredItem OrganizationDefaultSettings { get; set; }
    }
}
