/*
 * Holds a category-group SettingExtItem and two SettingExtItem lists named for lines excluded from
 * bonuses and from discounts. Newtonsoft.Json rejects input where any of the three is missing or
 * null.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    using System.Collections.Generic;

    using Newtonsoft.Json;

    /// <summary>
    /// Группа настроек, определяющих правила для позиций чека.
    /// </summary>
    public class ExceptionsInfo
    {
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem CategoryGroup { get; set; }

        /// <summary>
        /// An empty JSON array satisfies Required.Always, so an empty list loads without error.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public List<SettingExtItem> WithoutBonusList { get; set; }

        [JsonProperty(Required = Required.Always)]
        public List<SettingExtItem> WithoutDiscountList { get; set; }
    }
}
