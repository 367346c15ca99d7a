/*
 * Three XML attributes on an <open_web> element: an integer auto value, a url and a print name.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;


    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "open_web", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class OpenWeb
    {
        /// <summary>
        /// DisallowNull lets JSON omit auto but rejects an explicit null. Url and PrintName, by
        /// contrast, must appear in JSON, though they may be null.
        /// </summary>
        [JsonProperty(PropertyName = "auto", Required = Required.DisallowNull)]
        [XmlAttribute(AttributeName = "auto")]
        public int Auto { get; set; }

        [JsonProperty(PropertyName = "url", Required = Required.AllowNull)]
        [XmlAttribute(AttributeName = "url")]
        public string Url { get; set; }

        [JsonProperty(PropertyName = "printname", Required = Required.AllowNull)]
        [XmlAttribute(AttributeName = "printname")]
        public string PrintName { get; set; }
    }
}
