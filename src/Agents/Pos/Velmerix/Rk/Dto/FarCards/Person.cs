/*
 * Describes a person tied to the order by id, name, role and code, all optional string attributes
 * in XML and optional properties in JSON.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "person", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Person
    {
        [XmlAttribute(AttributeName = "id")] [JsonProperty(PropertyName = "id", Required = Required.Default)]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "name")] [JsonProperty(PropertyName = "name", Required = Required.Default)]
        public string Name { get; set; }

        /// <summary>
        /// Role is free text; no set of values is checked when it is read.
        /// </summary>
        [XmlAttribute(AttributeName = "role")] [JsonProperty(PropertyName = "role", Required = Required.Default)]
        public string Role { get; set; }

        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.Default)]
        public string Code { get; set; }
    }
}
