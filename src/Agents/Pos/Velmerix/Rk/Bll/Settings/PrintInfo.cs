using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    /// <summary>
    /// All four keys are required. A missing PageWidth fails the load instead of defaulting to 0,
    /// and a null BalanceMessageMask is rejected.
    /// </summary>
    public class PrintInfo
    {
        /// <summary>
        /// Использовать футер для инфо-окна
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool UseFooterOnInfoClose { get; set; }
        /// <summary>
        /// Шаблон информации о балансе
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public string BalanceMessageMask { get; set; }
        /// <summary>
        /// Печать в r-keeper
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PrintDocument { get; set; }
        /// <summary>
        /// Ширина принтера
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int PageWidth { get; set; }
    }
}
