/*
 * Carries one tax amount on a line, keyed by tax id; inside Line it is written as a TAX element.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "lineTax", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class LineTax
    {
        [XmlAttribute(AttributeName = "id")]
        [JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
        public string Id { get; set; }

        /// <summary>
        /// Amount maps to sum, and in JSON neither it nor id may be null.
        /// </summary>
        [XmlAttribute(AttributeName = "sum")]
        [JsonProperty(PropertyName = "sum", Required = Required.DisallowNull)]
        public decimal Amount { get; set; }
    }
}
