/*
 * Carries the account, card number and holder name returned for an e-mail lookup, mapped to an
 * unqualified <eMailInfo> XML element and an opt-in JSON object.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "eMailInfo", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class EMailInfo
    {
        [JsonProperty(PropertyName = "AccountNumber", Required = Required.Always)]
        [XmlElement(ElementName = "AccountNumber")]
        public uint AccountNumber { get; set; }

        [JsonProperty(PropertyName = "CardNumber", Required = Required.Always)]
        [XmlElement(ElementName = "CardNumber")]
        public long CardNumber { get; set; }

        /// <summary>
        /// Unlike the two numbers, CardHolder uses Required.Default, so JSON input may omit it or
        /// send null.
        /// </summary>
        [JsonProperty(PropertyName = "CardHolder", Required = Required.Default)]
        [XmlElement(ElementName = "CardHolder")]
        public string CardHolder { get; set; }
    }
}
