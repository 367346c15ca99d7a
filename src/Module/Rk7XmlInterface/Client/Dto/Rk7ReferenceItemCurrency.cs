/*
 * Maps one currency or payment form from the reference data. Plain settings arrive as XML
 * attributes. The dishes it is limited to and its face values arrive as nested lists, the face
 * values under the same RIChildItems wrapper the classificator group uses for its children.
 * Attributes missing from the XML keep their defaults (false, zero or null). A numeric attribute
 * whose text is not a valid integer makes XmlSerializer fail the whole read.
 * Rk7ReferenceItemCurrencyFaceValue is the element type of the face-value list.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Валюты, применяемые к заказам, и формы оплаты
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = nameof(Rk7ReferenceItemCurrency), Namespace = "")]
    public class Rk7ReferenceItemCurrency : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        /// <summary>
        /// Seeds both lists, so a currency whose XML has no LimitDishes or RIChildItems wrapper
        /// still yields empty collections. Code iterating them needs no null check unless a caller
        /// assigns null.
        /// </summary>
        public Rk7ReferenceItemCurrency()
        {
            LimitDishes = new List<Rk7RightData>();
            CurrencyFaceValues = new List<Rk7ReferenceItemCurrencyFaceValue>();
        }

        #region Атрибуты

        /// <summary>
        /// Блюда для ограничения параметров для конкретного блюда
        /// </summary>
        [XmlArray(ElementName = "LimitDishes")]
        [XmlArrayItem(ElementName = "Data")]
        public List<Rk7RightData> LimitDishes { get; set; }

        /// <summary>
        /// Номиналы валюты
        /// </summary>
        [XmlArray(ElementName = "RIChildItems")]
        [XmlArrayItem(ElementName = "TCurrencyFaceValue")]
        public List<Rk7ReferenceItemCurrencyFaceValue> CurrencyFaceValues { get; set; }

        /// <summary>
        /// Разрешить предоплаты по заказам с безналичными формами оплаты
        /// </summary>
        [XmlAttribute(AttributeName = "AllowPrepays")]
        public bool IsAllowPrepays { get; set; }

        /// <summary>
        /// This flag and the other bool attributes are read as xs:boolean, so the text must be
        /// true, false, 1 or 0. Anything else fails deserialization.
        /// </summary>
        [XmlAttribute(AttributeName = "AuthorizeTerminal")]
        public bool IsAuthorizeTerminal { get; set; }

        [XmlAttribute(AttributeName = "AuthPurpose")]
        public int AuthPurpose { get; set; }

        [XmlAttribute(AttributeName = "AutoChange")]
        public bool IsAutoChange { get; set; }

        /// <summary>
        /// A string rather than an enum, so whatever text the server sends is kept verbatim and the
        /// consumer must interpret it.
        /// </summary>
        [XmlAttribute(AttributeName = "AutoFillMode")]
        public string AutoFillMode { get; set; }

        [XmlAttribute(AttributeName = "AvailabilitySchedule")]
        public int AvailabilitySchedule { get; set; }

        /// <summary>
        /// Read independently of NationalCurrency below. Nothing in this class ties the two flags
        /// together or makes sure that only one currency is basic.
        /// </summary>
        [XmlAttribute(AttributeName = "BasicCurrency")]
        public bool IsBasicCurrency { get; set; }

        /// <summary>
        /// Вносить ли сумму платежа в бонусный счет гостя
        /// </summary>
        [XmlAttribute(AttributeName = "CalcAsDiscount")]
        public int CalcAsDiscount { get; set; }

        /// <summary>
        /// Typed as int, so a value outside the Int32 range, or one with a fractional part, fails
        /// deserialization instead of being truncated.
        /// </summary>
        [XmlAttribute(AttributeName = "Discount")]
        public int Discount { get; set; }

        /// <summary>
        /// Данные о скидке/наценке начисляются на каждое блюдо в заказе?
        /// </summary>
        [XmlAttribute(AttributeName = "DiscountAllDishes")]
        public bool IsDiscountAllDishes { get; set; }

        [XmlAttribute(AttributeName = "DontRoundChange")]
        public bool IsDontRoundChange { get; set; }

        /// <summary>
        /// Внешний код формы оплаты
        /// </summary>
        [XmlAttribute(AttributeName = "ExtCode")]
        public string ExtCode { get; set; }

        /// <summary>
        /// Заголовок дополнительных данных
        /// </summary>
        [XmlAttribute(AttributeName = "ExtraInfoCaption")]
        public string ExtraInfoCaption { get; set; }

        /// <summary>
        /// Нужны ли доп. данные
        /// </summary>
        [XmlAttribute(AttributeName = "ExtraInfoNeeded")]
        public bool IsExtraInfoNeeded { get; set; }

        [XmlAttribute(AttributeName = "ExtraInfoWithKB")]
        public bool IsExtraInfoWithKb { get; set; }

        /// <summary>
        /// The FC-prefixed attribute names become Pascal-cased property names. The serializer
        /// matches the XmlAttribute name, not the property name, against the server's XML.
        /// </summary>
        [XmlAttribute(AttributeName = "FCPayTransaction")]
        public int FcPayTransaction { get; set; }

        [XmlAttribute(AttributeName = "FCSubAccount")]
        public int FcSubAccount { get; set; }

        /// <summary>
        /// The three numbered FiscRegPayType attributes and their FutureFiscRegPayType counterparts
        /// further down are mapped one by one as separate properties, not as a collection. Another
        /// slot would need a new property in each set.
        /// </summary>
        [XmlAttribute(AttributeName = "FiscRegPayType1")]
        public int FiscRegPayType1 { get; set; }

        [XmlAttribute(AttributeName = "FiscRegPayType2")]
        public int FiscRegPayType2 { get; set; }

        [XmlAttribute(AttributeName = "FiscRegPayType3")]
        public int FiscRegPayType3 { get; set; }

        [XmlAttribute(AttributeName = "FiscRegUnfiscType")]
        public string FiscRegUnfiscType { get; set; }

        [XmlAttribute(AttributeName = "Flags")]
        public string Flags { get; set; }

        [XmlAttribute(AttributeName = "ForEncashment")]
        public int ForEncashment { get; set; }

        [XmlAttribute(AttributeName = "Format")]
        public string Format { get; set; }

        [XmlAttribute(AttributeName = "FutureFiscRegPayType1")]
        public int FutureFiscRegPayType1 { get; set; }

        [XmlAttribute(AttributeName = "FutureFiscRegPayType2")]
        public int FutureFiscRegPayType2 { get; set; }

        [XmlAttribute(AttributeName = "FutureFiscRegPayType3")]
        public int FutureFiscRegPayType3 { get; set; }

        [XmlAttribute(AttributeName = "FutureFiscRegUnfiscType")]
        public string FutureFiscRegUnfiscType { get; set; }

        [XmlAttribute(AttributeName = "FutureTaxPayType")]
        public int FutureTaxPayType { get; set; }

        [XmlAttribute(AttributeName = "Group")]
        public int Group { get; set; }

        /// <summary>
        /// Kept as the raw integer. The serializer does no range or value check on it.
        /// </summary>
        [XmlAttribute(AttributeName = "HighLevelType")]
        public int HighLevelType { get; set; }

        [XmlAttribute(AttributeName = "IgnoreInPDSSales")]
        public bool IsIgnoreInPdsSales { get; set; }

        /// <summary>
        /// Тип бонусной карты (0 = лояльность, 1 = товарная, 2 = эквайринг)
        /// </summary>
        [XmlAttribute(AttributeName = "MagnCardType")]
        public int MagnCardType { get; set; }

        [XmlAttribute(AttributeName = "MaxPercent")]
        public int MaxPercent { get; set; }

        [XmlAttribute(AttributeName = "MinimalAmount")]
        public int MinimalAmount { get; set; }

        [XmlAttribute(AttributeName = "MInterface")]
        public int MInterface { get; set; }

        [XmlAttribute(AttributeName = "NationalCurrency")]
        public bool IsNationalCurrency { get; set; }

        [XmlAttribute(AttributeName = "OpenBox")]
        public bool IsOpenBox { get; set; }

        /// <summary>
        /// Parent is a plain integer attribute. The serializer builds no link to a parent object,
        /// so resolving it is up to the caller.
        /// </summary>
        [XmlAttribute(AttributeName = "Parent")]
        public int Parent { get; set; }

        /// <summary>
        /// Печатать на предчекe или нет
        /// </summary>
        [XmlAttribute(AttributeName = "PrintInPrecheck")]
        public bool IsPrintInPrecheque { get; set; }

        [XmlAttribute(AttributeName = "RateClass")]
        public int RateClass { get; set; }

        [XmlAttribute(AttributeName = "RestrictChangeOnThisInPay")]
        public bool IsRestrictChangeOnThisInPay { get; set; }

        [XmlAttribute(AttributeName = "RestrictRecept")]
        public bool IsRestrictRecept { get; set; }

        [XmlAttribute(AttributeName = "RestrictThisInChange")]
        public bool IsRestrictThisInChange { get; set; }

        /// <summary>
        /// Int32 here, while the same RightLvl attribute is read as Int64 in
        /// Rk7ReferenceItemDepositCollectReason. A value above Int32.MaxValue parses there but
        /// fails here.
        /// </summary>
        [XmlAttribute(AttributeName = "RightLvl")]
        public int RightLevel { get; set; }

        /// <summary>
        /// Способ округления (0 = по математическим правилам (dfrmNormal), 1 = в большую сторону (dfrmUp), 2 = в меньшую сторону (dfrmDown), 3 = в сторону ближайшей «четной» суммы (dfrmUpEven), 4 = в сторону ближайшей «нечетной» суммы (dfrmUpOdd), 5 = к ближайшей «четной» сумме (dfrmEven), 6 = к ближайшей «нечетной» сумме (dfrmOdd))
        /// </summary>
        [XmlAttribute(AttributeName = "RoundMethod")]
        public string RoundMethod { get; set; }

        /// <summary>
        /// RoundMethod above and RoundRule are both strings, so the serializer stores whatever text
        /// arrives without mapping it onto the listed rounding modes.
        /// </summary>
        [XmlAttribute(AttributeName = "RoundRule")]
        public string RoundRule { get; set; }

        /// <summary>
        /// The underscore in SalesTerms_Flag is part of the XML name and is dropped only in the C#
        /// property name.
        /// </summary>
        [XmlAttribute(AttributeName = "SalesTerms_Flag")]
        public string SalesTermsFlag { get; set; }

        /// <summary>
        /// Stored as Int64. Start and stop are read independently of each other and of the
        /// IsUseStartSale and IsUseStopSale flags below, and nothing here checks how the two values
        /// relate.
        /// </summary>
        [XmlAttribute(AttributeName = "SalesTerms_StartSale")]
        public long SalesTermsStartSale { get; set; }

        [XmlAttribute(AttributeName = "SalesTerms_StopSale")]
        public long SalesTermsStopSale { get; set; }

        [XmlAttribute(AttributeName = "TaxPayType")]
        public int TaxPayType { get; set; }

        [XmlAttribute(AttributeName = "TipCharge")]
        public int TipCharge { get; set; }

        [XmlAttribute(AttributeName = "UseBonusPercent")]
        public int UseBonusPercent { get; set; }

        /// <summary>
        /// Применять данную форму оплаты для блюд «дисконтной категории» при оплате электронными
        /// </summary>
        [XmlAttribute(AttributeName = "UseComboCategory")]
        public bool IsUseComboCategory { get; set; }

        /// <summary>
        /// An int here, while FiscRegUnfiscType above is a string, so the two attributes are
        /// handled with different types despite their similar names.
        /// </summary>
        [XmlAttribute(AttributeName = "UsedFiscRegUnfiscType")]
        public int UsedFiscRegUnfiscType { get; set; }

        /// <summary>
        /// Int64, unlike the Int32 TaxPayType and FutureTaxPayType, so values that would overflow
        /// those properties are accepted here.
        /// </summary>
        [XmlAttribute(AttributeName = "UsedTaxPayType")]
        public long UsedTaxPayType { get; set; }

        [XmlAttribute(AttributeName = "UseForReturn")]
        public bool IsUseForReturn { get; set; }

        [XmlAttribute(AttributeName = "UseStartSale")]
        public bool IsUseStartSale { get; set; }

        [XmlAttribute(AttributeName = "UseStopSale")]
        public bool IsUseStopSale { get; set; }

        #region VisualType

        /// <summary>
        /// The four VisualType_ attributes sit flat on the same element and are mapped to separate
        /// properties. The image and colour values are Int64, and the flags stay text.
        /// </summary>
        [XmlAttribute(AttributeName = "VisualType_Image")]
        public long VisualTypeImage { get; set; }

        /// <summary>
        /// Held as Int64 so the full attribute value fits. No colour decoding is done here.
        /// </summary>
        [XmlAttribute(AttributeName = "VisualType_BColor")]
        public long VisualTypeBackColor { get; set; }

        [XmlAttribute(AttributeName = "VisualType_TextColor")]
        public long VisualTypeTextColor { get; set; }

        /// <summary>
        /// HideFromKWorkbench
        /// </summary>
        [XmlAttribute(AttributeName = "VisualType_Flags")]
        public string VisualTypeFlags { get; set; }

        #endregion

        #endregion
    }
}
