/*
 * Describes one card transaction returned in a TRResponse: card code, number, unique number, line
 * tag, external id, slip text, sub-account, value, time stamp and extra info. The card code,
 * number, external id and time stamp reject null in JSON; the rest are optional.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "transaction", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Transaction
    {
        [XmlAttribute(AttributeName = "cardcode")] [JsonProperty(PropertyName = "cardcode", Required = Required.DisallowNull)]
        public string CardCode { get; set; }

        [XmlAttribute(AttributeName = "num")] [JsonProperty(PropertyName = "num", Required = Required.DisallowNull)]
        public int Number { get; set; }

        /// <summary>
        /// Uni and SubAccount are ints, so a missing attribute gives 0 and a non-numeric one makes
        /// XML reading fail.
        /// </summary>
        [XmlAttribute(AttributeName = "uni")] [JsonProperty(PropertyName = "uni", Required = Required.Default)]
        public int Uni { get; set; }

        [XmlAttribute(AttributeName = "linetag")] [JsonProperty(PropertyName = "linetag", Required = Required.Default)]
        public string LineTag { get; set; }

        [XmlAttribute(AttributeName = "ext_id")] [JsonProperty(PropertyName = "ext_id", Required = Required.DisallowNull)]
        public string ExtId { get; set; }

        [XmlAttribute(AttributeName = "slip")] [JsonProperty(PropertyName = "slip", Required = Required.Default)]
        public string Slip { get; set; }

        [XmlAttribute(AttributeName = "subaccount")]
        [JsonProperty(PropertyName = "subaccount", Required = Required.Default)]
        public int SubAccount { get; set; }

        /// <summary>
        /// Value is a long, so it holds whole numbers only.
        /// </summary>
        [XmlAttribute(AttributeName = "value")] [JsonProperty(PropertyName = "value", Required = Required.Default)]
        public long Value { get; set; }

        /// <summary>
        /// Unlike TRResponse.DateTimeStamp, this time stamp is stored as given, without truncation
        /// to tenths of a second.
        /// </summary>
        [XmlAttribute(AttributeName = "dts")] [JsonProperty(PropertyName = "dts", Required = Required.DisallowNull)]
        public DateTime DateTimeStamp { get; set; }

        [XmlAttribute(AttributeName = "extinfo")] [JsonProperty(PropertyName = "extinfo", Required = Required.Default)]
        public string ExtInfo { get; set; }
    }
}
