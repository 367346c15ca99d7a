/*
 * Root of an <ident_list> reply: a flat run of <group> elements, an optional dialog and open_web
 * element, and a hint attribute.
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
    [XmlRoot(ElementName = "ident_list", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class IdentList
    {
        public IdentList()
        {
            this.IdentGroups = new List<IdentGroup>();
        }

        /// <summary>
        /// Each IdentGroup is written as a repeated &lt;group&gt; element directly under
        /// ident_list, with no wrapper.
        /// </summary>
        [JsonProperty(PropertyName = "groups", Required = Required.Default)]
        [XmlElement(ElementName = "group")]
        public List<IdentGroup> IdentGroups { get; set; }

        [JsonProperty(PropertyName = "dialog", Required = Required.Default)]
        [XmlElement(ElementName = "dialog")]
        public Dialog Dialog { get; set; }

        /// <summary>
        /// Hint and OpenWeb carry no JsonProperty, so they are read and written only in XML.
        /// </summary>
        [XmlAttribute(AttributeName = "hint")]
        public string Hint { get; set; }

        [XmlElement(ElementName = "open_web")]
        public OpenWeb OpenWeb { get; set; }
    }
}
