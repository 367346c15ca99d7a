/*
 * One group of Ident entries, serialized as repeated <item> children plus name, printname and
 * order attributes.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;


    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "identGroup", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class IdentGroup
    {
        public IdentGroup()
        {
            this.Items = new List<Ident>();
        }

        /// <summary>
        /// XmlElement on a list writes each Ident as a sibling &lt;item&gt; element with no
        /// wrapper.
        /// </summary>
        [JsonProperty(PropertyName = "items", Required = Required.Default)]
        [XmlElement(ElementName = "item")]
        public List<Ident> Items { get; set; }

        /// <summary>
        /// The three attributes have no JsonProperty, so under OptIn they exist only in XML and are
        /// dropped from JSON.
        /// </summary>
        [XmlAttribute(AttributeName = "name")]
        public string RemoteName { get; set; }

        [XmlAttribute(AttributeName = "printname")]
        public string PrintName { get; set; }

        [XmlAttribute(AttributeName = "order")]
        public string Order { get; set; }
    }
}
