/*
 * Describes one order line with its identifiers, quantity, price, sum, printing and category data,
 * plus nested lists of taxes, discounts, payments and attributes. In XML the scalar values are
 * attributes and each list is a wrapper element holding one child per entry. In JSON the lists are
 * arrays under the same upper-case names.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "line", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class Line
    {
        /// <summary>
        /// DisallowNull lets JSON omit id, code, uni and type but makes it throw on an explicit
        /// null for any of them; name and parent accept null.
        /// </summary>
        [XmlAttribute(AttributeName = "id")] [JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
        public string Id { get; set; }

        [XmlAttribute(AttributeName = "code")] [JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
        public string Code { get; set; }

        [XmlAttribute(AttributeName = "name")] [JsonProperty(PropertyName = "name", Required = Required.Default)]
        public string Name { get; set; }

        [XmlAttribute(AttributeName = "uni")] [JsonProperty(PropertyName = "uni", Required = Required.DisallowNull)]
        public string Uni { get; set; }

        [XmlAttribute(AttributeName = "parent")] [JsonProperty(PropertyName = "parent", Required = Required.Default)]
        public string Parent { get; set; }

        [XmlAttribute(AttributeName = "type")] [JsonProperty(PropertyName = "type", Required = Required.DisallowNull)]
        public string LineType { get; set; }

        /// <summary>
        /// Quantity, Price and Amount are independent decimals; Amount maps to the sum attribute,
        /// and nothing here computes it from Quantity and Price. A missing XML attribute leaves 0.
        /// </summary>
        [XmlAttribute(AttributeName = "quantity")] [JsonProperty(PropertyName = "quantity", Required = Required.DisallowNull)]
        public decimal Quantity { get; set; }

        [XmlAttribute(AttributeName = "price")] [JsonProperty(PropertyName = "price", Required = Required.DisallowNull)]
        public decimal Price { get; set; }

        [XmlAttribute(AttributeName = "sum")] [JsonProperty(PropertyName = "sum", Required = Required.DisallowNull)]
        public decimal Amount { get; set; }

        [XmlAttribute(AttributeName = "servprint")] [JsonProperty(PropertyName = "servprint", Required = Required.Default)]
        public string ServPrint { get; set; }

        [XmlAttribute(AttributeName = "servprint_id")] [JsonProperty(PropertyName = "servprint_id", Required = Required.Default)]
        public string ServPrintId { get; set; }

        [XmlAttribute(AttributeName = "categ")] [JsonProperty(PropertyName = "categ", Required = Required.Default)]
        public string Category { get; set; }

        [XmlAttribute(AttributeName = "categ_id")] [JsonProperty(PropertyName = "categ_id", Required = Required.Default)]
        public string CategoryId { get; set; }

        /// <summary>
        /// When nested here, each entry is named by XmlArrayItem, for example TAX inside LINETAXES,
        /// and not by the XmlRoot of its own class, which applies only when that class is
        /// serialized on its own.
        /// </summary>
        [XmlArray(ElementName = "LINETAXES")] [XmlArrayItem(ElementName = "TAX")] [JsonProperty(PropertyName = "LINETAXES", Required = Required.Default)]
        public List<LineTax> LineTaxes { get; set; }

        [XmlArray(ElementName = "DISCOUNTS")] [XmlArrayItem(ElementName = "DISCOUNTPART")] [JsonProperty(PropertyName = "DISCOUNTS", Required = Required.Default)]
        public List<LineDiscount> LineDiscounts { get; set; }
        [XmlArray(ElementName = "LINEPAYMENTS")] [XmlArrayItem(ElementName = "LINEPAYMENT")] [JsonProperty(PropertyName = "LINEPAYMENTS", Required = Required.Default)]
        public List<LinePayment> LinePayments { get; set; }
        [XmlArray(ElementName = "ATTRS")] [XmlArrayItem(ElementName = "ATTR")] [JsonProperty(PropertyName = "ATTRS", Required = Required.Default)]
        public List<LineAttribute> LineAttributes { get; set; }
        

        /// <summary>
        /// Creating all four lists up front means callers can add entries directly, and a line that
        /// has no entries holds empty lists rather than null ones.
        /// </summary>
        public Line()
        {
            LineTaxes = new List<LineTax>();
            LineDiscounts = new List<LineDiscount>();
            LinePayments = new List<LinePayment>();
            LineAttributes = new List<LineAttribute>();

        }
    }
}
