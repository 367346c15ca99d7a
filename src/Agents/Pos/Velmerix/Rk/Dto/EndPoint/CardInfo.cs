/*
 * Holds the card state returned by the card endpoint as a flat record. It maps one-to-one to an
 * XML <cardInfo> element and to a JSON object with the same member names. Status flags are bytes,
 * identifiers and counts are unsigned or long integers, amounts are long, and free text is string.
 * Because of OptIn, Json.NET reads and writes only members marked with JsonProperty. Each
 * XmlElement name mirrors its JSON name, so both formats carry the same fields.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;

    /// <summary>
    /// XmlRoot with an empty namespace makes the root element unqualified, so incoming XML whose
    /// &lt;cardInfo&gt; sits in a default namespace will not match and XmlSerializer rejects it.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "cardInfo", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class CardInfo
    {
        /// <summary>
        /// Gives every property its type's default value, so a fresh instance serializes with all
        /// flags and amounts at zero and all strings null. Deserialization then overwrites only the
        /// members present in the input.
        /// </summary>
        public CardInfo()
        {
            this.CardDeleted = 0;
            this.CardMustWithdraw = 0;
            this.CardExpired = 0;
            this.CardInactive = 0;
            this.ManagerApprove = 0;
            this.CardBlocked = 0;
            this.CardBlockReason = null;
            this.CardHolder = null;
            this.CardHolderId = 0L;
            this.AccountNumber = 0U;
            this.DefaulterType = 0U;
            this.BonusNumber = 0;
            this.DiscountNumber = 0;
            this.DiscountLimitAmount = 0L;
            this.PaymentAmount = 0L;
            this.CardAmount2 = 0L;
            CardAmount3 = 0L;
            CardAmount4 = 0L;
            CardAmount5 = 0L;
            CardAmount6 = 0L;
            CardAmount7 = 0L;
            CardAmount8 = 0L;
            this.CardExtendedInfo = null;
            this.CashTerminalInfo = null;
            this.InfoToPrint = null;
        }

        /// <summary>
        /// Required.Always on a byte flag means JSON being read must contain CardDeleted, or
        /// Json.NET throws. When writing, a value type is never null, so the check always passes.
        /// The same holds for every Always member below.
        /// </summary>
        [JsonProperty(PropertyName = "CardDeleted", Required = Required.Always)]
        [XmlElement(ElementName = "CardDeleted")]
        public byte CardDeleted { get; set; }

        [JsonProperty(PropertyName = "CardMustWithdraw", Required = Required.Always)]
        [XmlElement(ElementName = "CardMustWithdraw")]
        public byte CardMustWithdraw { get; set; }

        [JsonProperty(PropertyName = "CardExpired", Required = Required.Always)]
        [XmlElement(ElementName = "CardExpired")]
        public byte CardExpired { get; set; }

        [JsonProperty(PropertyName = "CardInactive", Required = Required.Always)]
        [XmlElement(ElementName = "CardInactive")]
        public byte CardInactive { get; set; }

        [JsonProperty(PropertyName = "ManagerApprove", Required = Required.Always)]
        [XmlElement(ElementName = "ManagerApprove")]
        public byte ManagerApprove { get; set; }

        [JsonProperty(PropertyName = "CardBlocked", Required = Required.Always)]
        [XmlElement(ElementName = "CardBlocked")]
        public byte CardBlocked { get; set; }

        /// <summary>
        /// AllowNull means the key must be present in JSON but may be null. XmlSerializer omits the
        /// element when the string is null, and a missing element leaves the constructor's null in
        /// place.
        /// </summary>
        [JsonProperty(PropertyName = "CardBlockReason", Required = Required.AllowNull)]
        [XmlElement(ElementName = "CardBlockReason")]
        public string CardBlockReason { get; set; }

        [JsonProperty(PropertyName = "CardHolder", Required = Required.AllowNull)]
        [XmlElement(ElementName = "CardHolder")]
        public string CardHolder { get; set; }

        /// <summary>
        /// The property is named CardHolderId but the wire name in both formats is CardHolderID.
        /// Renaming the property keeps the contract; changing the attribute names changes it.
        /// </summary>
        [JsonProperty(PropertyName = "CardHolderID", Required = Required.Always)]
        [XmlElement(ElementName = "CardHolderID")]
        public long CardHolderId { get; set; }

        [JsonProperty(PropertyName = "AccountNumber", Required = Required.Always)]
        [XmlElement(ElementName = "AccountNumber")]
        public uint AccountNumber { get; set; }

        [JsonProperty(PropertyName = "DefaulterType", Required = Required.Always)]
        [XmlElement(ElementName = "DefaulterType")]
        public uint DefaulterType { get; set; }

        [JsonProperty(PropertyName = "BonusNumber", Required = Required.Always)]
        [XmlElement(ElementName = "BonusNumber")]
        public ushort BonusNumber { get; set; }

        [JsonProperty(PropertyName = "DiscountNumber", Required = Required.Always)]
        [XmlElement(ElementName = "DiscountNumber")]
        public ushort DiscountNumber { get; set; }

        [JsonProperty(PropertyName = "DiscountLimitAmount", Required = Required.Always)]
        [XmlElement(ElementName = "DiscountLimitAmount")]
        public long DiscountLimitAmount { get; set; }

        [JsonProperty(PropertyName = "PaymentAmount", Required = Required.Always)]
        [XmlElement(ElementName = "PaymentAmount")]
        public long PaymentAmount { get; set; }

        /// <summary>
        /// CardAmount2 through CardAmount8 are all required longs, read and written as whole
        /// numbers; the class applies no scaling or validation to them.
        /// </summary>
        [JsonProperty(PropertyName = "CardAmount2", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount2")]
        public long CardAmount2 { get; set; }

        [JsonProperty(PropertyName = "CardAmount3", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount3")]
        public long CardAmount3 { get; set; }

        [JsonProperty(PropertyName = "CardAmount4", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount4")]
        public long CardAmount4 { get; set; }

        [JsonProperty(PropertyName = "CardAmount5", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount5")]
        public long CardAmount5 { get; set; }

        [JsonProperty(PropertyName = "CardAmount6", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount6")]
        public long CardAmount6 { get; set; }

        [JsonProperty(PropertyName = "CardAmount7", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount7")]
        public long CardAmount7 { get; set; }

        [JsonProperty(PropertyName = "CardAmount8", Required = Required.Always)]
        [XmlElement(ElementName = "CardAmount8")]
        public long CardAmount8 { get; set; }

        /// <summary>
        /// The three trailing strings, this one included, follow the AllowNull rule: a JSON reply
        /// must list them, even as null.
        /// </summary>
        [JsonProperty(PropertyName = "CardExtendedInfo", Required = Required.AllowNull)]
        [XmlElement(ElementName = "CardExtendedInfo")]
        public string CardExtendedInfo { get; set; }

        [JsonProperty(PropertyName = "CashTerminalInfo", Required = Required.AllowNull)]
        [XmlElement(ElementName = "CashTerminalInfo")]
        public string CashTerminalInfo { get; set; }

        [JsonProperty(PropertyName = "InfoToPrint", Required = Required.AllowNull)]
        [XmlElement(ElementName = "InfoToPrint")]
        public string InfoToPrint { get; set; }
    }
}
