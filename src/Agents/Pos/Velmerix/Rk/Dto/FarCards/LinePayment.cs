/*
 * Records the share of one payment spread onto a line, with the payment id, the parent uni and the
 * amount; all fields are optional.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "linePayment", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class LinePayment
    {
        [XmlAttribute(AttributeName = "id")] [JsonProperty(PropertyName = "id", Required = Required.Default)]
        public string Id { get; set; }

        /// <summary>
        /// ParentUni is an int, so a non-numeric parentuni attribute makes XML reading fail, and a
        /// missing one gives 0.
        /// </summary>
        [XmlAttribute(AttributeName = "parentuni")]
        [JsonProperty(PropertyName = "parentuni", Required = Required.Default)]
        public int ParentUni { get; set; }

        [XmlAttribute(AttributeName = "sum")] [JsonProperty(PropertyName = "sum", Required = Required.Default)]
        public decimal Amount { get; set; }
    }
}
