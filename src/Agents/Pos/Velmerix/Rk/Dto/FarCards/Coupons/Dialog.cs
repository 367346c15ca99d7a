/*
 * Describes a coupon dialog as one XML element whose settings are all attributes, and as a JSON
 * object that emits only the marked properties. Only auto is mandatory in JSON; the text
 * attributes may be absent or null.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;
namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "dialog", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Dialog
    {
        /// <summary>
        /// Required.Always makes JSON deserialization throw when auto is missing or null, while in
        /// XML a missing auto attribute leaves the value set by the constructor.
        /// </summary>
        [XmlAttribute(AttributeName = "auto")] [JsonProperty(PropertyName = "auto", Required = Required.Always)]
        public bool Auto { get; set; }

        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.Default)]
        public string Code { get; set; }

        [XmlAttribute(AttributeName = "tag")] [JsonProperty(PropertyName = "tag", Required = Required.Default)]
        public string Tag { get; set; }

        [XmlAttribute(AttributeName = "caption")] [JsonProperty(PropertyName = "caption", Required = Required.Default)]
        public string Caption { get; set; }

        [XmlAttribute(AttributeName = "mask")] [JsonProperty(PropertyName = "mask", Required = Required.Default)]
        public string Mask { get; set; }

        [XmlAttribute(AttributeName = "prompt")] [JsonProperty(PropertyName = "prompt", Required = Required.Default)]
        public string Prompt { get; set; }

        [XmlAttribute(AttributeName = "default")] [JsonProperty(PropertyName = "default", Required = Required.Default)]
        public string Default { get; set; }

        /// <summary>
        /// Sets Auto explicitly so an object built in code, or read from XML without the attribute,
        /// starts as false.
        /// </summary>
        public Dialog()
        {
            Auto = false;
        }
    }
}
