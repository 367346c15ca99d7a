/*
 * Wraps a list of Item entries, each written as a repeated <item> element in XML and under the
 * items key in JSON.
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
    [XmlRoot(ElementName = "itemAutoContent", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class ItemAutoContent
    {
        /// <summary>
        /// Starts with an empty list, so Items is not null after construction.
        /// </summary>
        public ItemAutoContent()
        {
            this.Items = new List<Item>();
        }
            
        [JsonProperty(PropertyName = "items", Required = Required.Default)]
        [XmlElement(ElementName = "item")]
        public List<Item> Items { get; set; }
    }
}
