/*
 * Describes one payment on an order: its id and code, the sum and base sum, card and owner data, a
 * unique number, external transaction text, a pay type and an account. Identifiers, sums and type
 * numbers reject null in JSON, while the name and the card, owner, transaction and account text
 * are optional.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "payment", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Payment
    {
        [XmlAttribute(AttributeName = "id")]
        [JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
        public string Code { get; set; }

        /// <summary>
        /// Amount and BaseAmount are separate decimals under sum and bsum; nothing here relates one
        /// to the other, and a missing XML attribute leaves 0.
        /// </summary>
        [XmlAttribute(AttributeName = "sum")] [JsonProperty(PropertyName = "sum", Required = Required.DisallowNull)]
        public decimal Amount { get; set; }

        [XmlAttribute(AttributeName = "bsum")] [JsonProperty(PropertyName = "bsum", Required = Required.DisallowNull)]
        public decimal BaseAmount { get; set; }

        [XmlAttribute(AttributeName = "name")] [JsonProperty(PropertyName = "name", Required = Required.Default)]
        public string Name { get; set; }

        /// <summary>
        /// Interface and PayType are ints, so their XML attributes must parse as integers, and they
        /// are always written, even when 0.
        /// </summary>
        [XmlAttribute(AttributeName = "interface")]
        [JsonProperty(PropertyName = "interface", Required = Required.DisallowNull)]
        public int Interface { get; set; }

        [XmlAttribute(AttributeName = "cardcode")]
        [JsonProperty(PropertyName = "cardcode", Required = Required.Default)]
        public string CardCode { get; set; }

        [XmlAttribute(AttributeName = "ownerinfo")]
        [JsonProperty(PropertyName = "ownerinfo", Required = Required.Default)]
        public string OwnerInfo { get; set; }

        /// <summary>
        /// Uni is a string here, unlike the int Uni of Transaction.
        /// </summary>
        [XmlAttribute(AttributeName = "uni")] [JsonProperty(PropertyName = "uni", Required = Required.DisallowNull)]
        public string Uni { get; set; }

        [XmlAttribute(AttributeName = "exttransactioninfo")]
        [JsonProperty(PropertyName = "exttransactioninfo", Required = Required.Default)]
        public string ExtTransactionInfo { get; set; }

        [XmlAttribute(AttributeName = "paytype")] [JsonProperty(PropertyName = "paytype", Required = Required.DisallowNull)]
        public int PayType { get; set; }

        [XmlAttribute(AttributeName = "account")]
        [JsonProperty(PropertyName = "account", Required = Required.Default)]
        public string Account { get; set; }

    }
}
