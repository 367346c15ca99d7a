/*
 * Required r-keeper settings: the price type, category group and prepay dish as reference items,
 * plus three GUIDs for fiscal calculation currencies, a default one and two numbered ones. Every
 * property must be present in the JSON.
 */
using System;

using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    public class RkeeperInfo
    {
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PriceType { get; set; }
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem SolvonorCategoryGroup { get; set; }
        [JsonProperty(Required = Required.Always)]
        public Guid FiscalCalcCurrencyDefaultGuid { get; set; }
        [JsonProperty(Required = Required.Always)]
        public Guid FiscalCalcCurrencyGuid1 { get; set; }
        [JsonProperty(Required = Required.Always)]
        public Guid FiscalCalcCurrencyGuid2 { get; set; }
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PrepayDish { get; set; }
    }
}
