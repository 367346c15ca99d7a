/*
 * Holds one typed key and value attached to an order line, with ids and display names for both the
 * type and the key. Every field is an optional string attribute in XML and an optional JSON
 * property.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "lineAttribute", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class LineAttribute
    {
        /// <summary>
        /// Ids are kept as strings, so no numeric format is checked when they are read.
        /// </summary>
        [XmlAttribute(AttributeName = "type_id")]
        [JsonProperty(PropertyName = "type_id", Required = Required.Default)]
        public string TypeId { get; set; }

        [XmlAttribute(AttributeName = "type_name")]
        [JsonProperty(PropertyName = "type_name", Required = Required.Default)]
        public string TypeName { get; set; }

        [XmlAttribute(AttributeName = "key_id")]
        [JsonProperty(PropertyName = "key_id", Required = Required.Default)]
        public string KeyId { get; set; }

        [XmlAttribute(AttributeName = "key_name")]
        [JsonProperty(PropertyName = "key_name", Required = Required.Default)]
        public string KeyName { get; set; }

        /// <summary>
        /// KeyValue is stored under the name value in both XML and JSON.
        /// </summary>
        [XmlAttribute(AttributeName = "value")]
        [JsonProperty(PropertyName = "value", Required = Required.Default)]
        public string KeyValue { get; set; }
    }
}
