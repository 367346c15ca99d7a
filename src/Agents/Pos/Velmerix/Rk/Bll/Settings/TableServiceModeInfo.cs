using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Bll.Settings
{
    /// <summary>
    /// All twenty-three members are Required.Always, including the six Exclude flags, so a missing
    /// bool fails the load instead of reading as false. An Exclude flag does not relax the matching
    /// reason item. For example, with ExcludeBonusPrepayReason true, BonusPrepayReason must still
    /// be present with its Id, Code, Guid and Name. Each "2" member belongs to cheque modification
    /// and is read independently of its unsuffixed sibling. So setting one does not fill in the
    /// other, and both must be configured. XmlUser is a plain SettingExtItem, not a SettingExtUser,
    /// so it holds no credentials.
    /// </summary>
    public class TableServiceModeInfo
    {
        /// <summary>
        /// Манипулятор интерфейса xml
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem XmlUser { get; set; }
        /// <summary>
        /// Не использовать код причины предварительного начисления бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool ExcludeBonusPrepayReason { get; set; }
        /// <summary>
        /// Не использовать код причины предварительного начисления бонусов для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool ExcludeBonusPrepayReason2 { get; set; }
        /// <summary>
        /// Не использовать код причины предварительной скидки
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool ExcludeDiscountPrepayReason { get; set; }
        /// <summary>
        /// Не использовать код причины предварительной скидки для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool ExcludeDiscountPrepayReason2 { get; set; }
        /// <summary>
        /// Не пробивать код причины оплаты банковской картой
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool ExcludePaymentCardPrepayReason { get; set; }
        /// <summary>
        /// Не использовать код причины оплаты банковской картой для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public bool ExcludePaymentCardPrepayReason2 { get; set; }
        /// <summary>
        /// Код причины предварительного начисления бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem BonusPrepayReason { get; set; }
        /// <summary>
        /// Код причины предварительного начисления бонусов для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem BonusPrepayReason2 { get; set; }
        /// <summary>
        /// Валюта бонусов
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem BonusCurrency { get; set; }
        /// <summary>
        /// Валюта бонусов для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem BonusCurrency2 { get; set; }
        /// <summary>
        /// Интегрированная скидка для применения оплаты бонусами после предчека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountAfterPrecheque { get; set; }
        /// <summary>
        /// Интегрированная скидка для применения оплаты бонусами после предчека для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountAfterPrecheque2 { get; set; }
        /// <summary>
        /// Код причины предварительной скидки
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountPrepayReason { get; set; }
        /// <summary>
        /// Валюта скидки
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountCurrency { get; set; }
        /// <summary>
        /// Код причины предварительной скидки для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountPrepayReason2 { get; set; }
        /// <summary>
        /// Валюта скидки для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem DiscountCurrency2 { get; set; }
        /// <summary>
        /// Код причины оплаты банковской картой
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PaymentCardPrepayReason { get; set; }
        /// <summary>
        /// Валюта оплаты банковской картой
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PaymentCardCurrency { get; set; }
        /// <summary>
        /// Код причины оплаты банковской картой для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PaymentCardPrepayReason2 { get; set; }
        /// <summary>
        /// Валюта оплаты банковской картой для модификации чека
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public SettingExtItem PaymentCardCurrency2 { get; set; }
    }
}
