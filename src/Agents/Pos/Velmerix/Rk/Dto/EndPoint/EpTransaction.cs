/*
 * Describes one card transaction: the card, holder and account it belongs to, its type and amount,
 * and the restaurant, cash station and cheque it came from. It also holds an optional list of
 * amount and tax entries. The XML root is <PlzTransaction> rather than the class name, and every
 * scalar is required in JSON.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "PlzTransaction", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class EpTransaction
    {
        /// <summary>
        /// Starts with an empty AmountsTaxes list so callers can add entries without a null check.
        /// The XML then always gets an &lt;AmountsTaxes&gt; wrapper, even with no items.
        /// </summary>
        public EpTransaction()
        {
            this.AmountsTaxes = new List<TransactionAmountAndTax>();
        }

        [JsonProperty(PropertyName = "CardNumber", Required = Required.Always)]
        [XmlElement(ElementName = "CardNumber")]
        public long CardNumber { get; set; }

        [JsonProperty(PropertyName = "CardHolderID", Required = Required.Always)]
        [XmlElement(ElementName = "CardHolderID")]
        public long CardHolderId { get; set; }

        [JsonProperty(PropertyName = "AccountNumber", Required = Required.Always)]
        [XmlElement(ElementName = "AccountNumber")]
        public uint AccountNumber { get; set; }

        [JsonProperty(PropertyName = "TransactionType", Required = Required.Always)]
        [XmlElement(ElementName = "TransactionType")]
        public byte TransactionType { get; set; }

        [JsonProperty(PropertyName = "Amount", Required = Required.Always)]
        [XmlElement(ElementName = "Amount")]
        public long Amount { get; set; }

        [JsonProperty(PropertyName = "RestorauntCode", Required = Required.Always)]
        [XmlElement(ElementName = "RestorauntCode")]
        public ushort RestorauntCode { get; set; }

        [JsonProperty(PropertyName = "CashStationDate", Required = Required.Always)]
        [XmlElement(ElementName = "CashStationDate")]
        public ulong CashStationDate { get; set; }

        [JsonProperty(PropertyName = "CashStationNumber", Required = Required.Always)]
        [XmlElement(ElementName = "CashStationNumber")]
        public byte CashStationNumber { get; set; }

        [JsonProperty(PropertyName = "ChequeNumber", Required = Required.Always)]
        [XmlElement(ElementName = "ChequeNumber")]
        public uint ChequeNumber { get; set; }

        /// <summary>
        /// XmlArray with XmlArrayItem nests the entries as
        /// &lt;AmountsTaxes&gt;&lt;Item&gt;…&lt;/Item&gt;&lt;/AmountsTaxes&gt;. In JSON the key is
        /// optional, and an explicit null replaces the constructor's empty list with null.
        /// </summary>
        [JsonProperty(PropertyName = "AmountsTaxes", Required = Required.Default)]
        [XmlArray(ElementName = "AmountsTaxes")]
        [XmlArrayItem(ElementName = "Item")]
        public List<TransactionAmountAndTax> AmountsTaxes { get; set; }
    }
}
