using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Settings;

namespace Agents.Pos.Velmerix.App.Settings
{
    /// <summary>
    /// Настройки для rk7 агента: его файл настроек и параметры организации из базы
    /// </summary>
    public class Configuration : IConfiguration
    {
        private readonly IOrganizationRepository organizationRepository;

        public Configuration(RkAppSettings appSettings, IOrganizationRepository organizationRepository)
        {
            AppSettings = appSettings;
            this.organizationRepository = organizationRepository;
        }

        public RkAppSettings AppSettings { get; }

        public ActualSettings GetOrganizationSettings()
        {
            return organizationRepository.GetOrNull().StoredItem.ToActualSettings();
        }
    }
}
