/*
 * Describes a coupon identification with an image and a scaling flag; its code and names travel
 * only in XML.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "ident", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Ident
    {
        [XmlAttribute(AttributeName = "image")] [JsonProperty(PropertyName = "image", Required = Required.Default)]
        public string Image { get; set; }

        [XmlAttribute(AttributeName = "image_scale")] [JsonProperty(PropertyName = "image_scale", Required = Required.Default)]
        public bool ImageScale { get; set; }


        /// <summary>
        /// JsonIgnore keeps these three out of JSON, which OptIn would already do, so they are
        /// written and read only as XML attributes; RemoteName maps to the name attribute.
        /// </summary>
        [XmlAttribute(AttributeName = "code")] [JsonIgnore] public string Code { get; set; }
        [XmlAttribute(AttributeName = "name")] [JsonIgnore] public string RemoteName { get; set; }
        [XmlAttribute(AttributeName = "printname")] [JsonIgnore] public string PrintName { get; set; }
    }
}
