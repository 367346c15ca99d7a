/*
 * One coupon line item, held entirely as XML attributes on an <item> element: numeric code, kind,
 * value, order, max, default, discount code, print name, comment, line id and an
 * auto-recalculation flag.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;


    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "item", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Item
    {
        /// <summary>
        /// XmlSerializer always writes value-type attributes, so an item with no code still emits
        /// code="0". On reading, a missing attribute leaves the default 0.
        /// </summary>
        [JsonProperty(PropertyName = "code", Required = Required.Default)]
        [XmlAttribute(AttributeName = "code")]
        public int Code { get; set; }

        [JsonProperty(PropertyName = "kind", Required = Required.Default)]
        [XmlAttribute(AttributeName = "kind")]
        public string Kind { get; set; }

        /// <summary>
        /// Value is a double, which XmlSerializer writes and parses in XML number format regardless
        /// of the current culture; for example, 12.5 becomes val="12.5".
        /// </summary>
        [JsonProperty(PropertyName = "val", Required = Required.Default)]
        [XmlAttribute(AttributeName = "val")]
        public double Value { get; set; }

        [JsonProperty(PropertyName = "order", Required = Required.Default)]
        [XmlAttribute(AttributeName = "order")]
        public int Order { get; set; }

        [JsonProperty(PropertyName = "max", Required = Required.Default)]
        [XmlAttribute(AttributeName = "max")]
        public int Max { get; set; }

        [JsonProperty(PropertyName = "default", Required = Required.Default)]
        [XmlAttribute(AttributeName = "default")]
        public int Default { get; set; }

        [JsonProperty(PropertyName = "disccode", Required = Required.Default)]
        [XmlAttribute(AttributeName = "disccode")]
        public int DiscountCode { get; set; }

        [JsonProperty(PropertyName = "printname", Required = Required.Default)]
        [XmlAttribute(AttributeName = "printname")]
        public string PrintName { get; set; }

        [JsonProperty(PropertyName = "comment", Required = Required.Default)]
        [XmlAttribute(AttributeName = "comment")]
        public string Comment { get; set; }

        [JsonProperty(PropertyName = "line_id", Required = Required.Default)]
        [XmlAttribute(AttributeName = "line_id")]
        public string LineId { get; set; }

        /// <summary>
        /// AutoRecalc maps to an xsd:boolean attribute, so XML input must use true, false, 1 or 0;
        /// any other text makes deserialization fail.
        /// </summary>
        [JsonProperty(PropertyName = "autorecalc", Required = Required.Default)]
        [XmlAttribute(AttributeName = "autorecalc")]
        public bool AutoRecalc { get; set; }
    }
}
