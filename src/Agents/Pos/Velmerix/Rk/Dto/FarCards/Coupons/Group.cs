/*
 * Describes a named group of coupon items with a print name, an order and a quantity limit,
 * written as XML attributes and opt-in JSON properties.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "group", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Group
    {
        [XmlAttribute(AttributeName = "group_name")] [JsonProperty(PropertyName = "group_name", Required = Required.Default)]
        public string GroupName { get; set; }

        [XmlAttribute(AttributeName = "printname")] [JsonProperty(PropertyName = "printname", Required = Required.Default)]
        public string PrintName { get; set; }

        /// <summary>
        /// Order and MaxQuantity are value types, so a missing XML attribute or JSON property
        /// leaves them at 0, and XML output always writes them.
        /// </summary>
        [XmlAttribute(AttributeName = "order")] [JsonProperty(PropertyName = "order", Required = Required.Default)]
        public int Order { get; set; }

        [XmlAttribute(AttributeName = "maxquant")] [JsonProperty(PropertyName = "maxquant", Required = Required.Default)]
        public int MaxQuantity { get; set; }

        /// <summary>
        /// With XmlArrayItem but no XmlArray, the XmlSerializer wraps the item elements in an
        /// element named after the property, Items.
        /// </summary>
        [XmlArrayItem(ElementName = "item")] [JsonProperty(PropertyName = "items", Required = Required.Default)]
        public List<Item> Items { get; set; }

        public Group()
        {
            // Starting with an empty list lets callers add items without a null check.
            Items = new List<Item>();
        }
    }
}
