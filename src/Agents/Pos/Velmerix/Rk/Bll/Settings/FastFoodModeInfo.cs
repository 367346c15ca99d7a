using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    /// <summary>
    /// Every member is Required.Always, so Json.NET throws while loading if any key is missing or
    /// null. An integer code of 0 has to be written out explicitly, because omitting it fails
    /// instead of falling back to zero. Every SettingExtItem must also carry all four of its own
    /// fields. Each "2" member is the cheque-modification counterpart of its unsuffixed sibling and
    /// is configured separately.
    /// </summary>
    public class FastFoodModeInfo
    {
        /// <summary>
        /// Код транзакции по начислению бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int BonusTransaction { get; set; }
        /// <summary>
        /// Код транзакции по скидке за счет бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int PaymentCardTransaction { get; set; }
        /// <summary>
        /// Код транзакции по скидке за счет бонусов для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int PaymentCardTransaction2 { get; set; }
        /// <summary>
        /// Код подусловия по начислению бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int BonusSubCode { get; set; }
        /// <summary>
        /// Код подусловия по скидки за счет бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int PaymentCardSubCode { get; set; }
        /// <summary>
        /// Код подусловия по скидки за счет бонусов для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public int PaymentCardSubCode2 { get; set; }
        /// <summary>
        /// Интегрированная скидка
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem Discount { get; set; }
        /// <summary>
        /// Валюта бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem BonusCurrency { get; set; }
        /// <summary>
        /// Тип скидки с которой будет проходить оплата бонусами
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem BonusType { get; set; }
        /// <summary>
        /// Валюта скидки за счет бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PaymentCardCurrency { get; set; }
        /// <summary>
        /// Валюта для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PaymentCardCurrency2 { get; set; }
    }
}
