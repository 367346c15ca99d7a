/*
 * A code and print name pair, both written as XML attributes, which IdentInfo uses for its
 * override and parent identifiers.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;


    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "identItem", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class IdentItem
    {
        /// <summary>
        /// Code is a string, so leading zeros or non-numeric codes pass through unchanged, unlike
        /// the int Code on Item.
        /// </summary>
        [JsonProperty(PropertyName = "code", Required = Required.Default)]
        [XmlAttribute(AttributeName = "code")]
        public string Code { get; set; }

        [JsonProperty(PropertyName = "printname", Required = Required.Default)]
        [XmlAttribute(AttributeName = "printname")]
        public string PrintName { get; set; }
    }
}
