/*
 * Holds an optional hint attribute and a list of Group entries, written as repeated <group>
 * elements in XML and as a groups array in JSON.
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
    [XmlRoot(ElementName = "itemContent", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemContent
    {
        public ItemContent()
        {
            this.Items = new List<Group>();
        }


        [JsonProperty(PropertyName = "hint", Required = Required.Default)]
        [XmlAttribute(AttributeName = "hint")]
        public string Hint { get; set; }

        /// <summary>
        /// The property is called Items but holds Group objects, not Item. The list starts empty in
        /// the constructor.
        /// </summary>
        [JsonProperty(PropertyName = "groups", Required = Required.Default)]
        [XmlElement(ElementName = "group")]
        public List<Group> Items { get; set; }
    }
}
