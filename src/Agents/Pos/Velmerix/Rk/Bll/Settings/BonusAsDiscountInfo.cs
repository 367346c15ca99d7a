/*
 * Holds three SettingExtItem values named for fast food and for two table-service variants.
 * Required.Always makes Newtonsoft.Json reject any input where one of them is missing or null.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    using Newtonsoft.Json;

    /// <summary>
    /// Группа настроек, определяющих параметры бонусов.
    /// </summary>
    public class BonusAsDiscountInfo
    {
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountForBonusFastFood { get; set; }

        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountForBonusTableService { get; set; }

        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountForBonusTableService2 { get; set; }
    }
}
