namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    using Agents.Pos.Core.Settings;

    /// <summary>
    /// Представляет настройки
    /// </summary>
    public interface IConfiguration
    {
        /// <summary>
        /// Настройки rk7 агента
        /// </summary>
        RkAppSettings AppSettings { get; }

        /// <summary>
        /// Возвращает параметры организации
        /// </summary>
        ActualSettings GetOrganizationSettings();
    }
}
