/*
 * Describes one tax with an id, code, name, sum, print character and rate. The id, code, sum and
 * rate reject null in JSON, while the name and character are optional.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "tax")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Tax
    {
        [XmlAttribute(AttributeName = "id")]
        [JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
        public string Code { get; set; }

        [XmlAttribute(AttributeName = "name")] [JsonProperty(PropertyName = "name", Required = Required.Default)]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "sum")] [JsonProperty(PropertyName = "sum", Required = Required.DisallowNull)]
        public decimal Amount { get; set; }

        /// <summary>
        /// CharSymbol holds the char attribute as a string, so it may be empty or longer than one
        /// character.
        /// </summary>
        [XmlAttribute(AttributeName = "char")] [JsonProperty(PropertyName = "char", Required = Required.Default)]
        public string CharSymbol { get; set; }

        /// <summary>
        /// Rate and Amount are separate decimals; nothing here computes the sum from the rate.
        /// </summary>
        [XmlAttribute(AttributeName = "rate")] [JsonProperty(PropertyName = "rate", Required = Required.DisallowNull)]
        public decimal Rate { get; set; }
    }
}
