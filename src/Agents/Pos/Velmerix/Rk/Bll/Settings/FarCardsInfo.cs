namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    using Newtonsoft.Json;

    /// <summary>
    /// Группа настроек, определяющих параметры внешних модулей обработки платежных карт.
    /// </summary>
    public class FarCardsInfo
    {
        /// <summary>
        /// Both values are required; a missing or null property fails deserialization of the
        /// settings.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string PdsInterfaceTypeName { get; set; }

        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PdsInterface { get; set; }
    }
}
