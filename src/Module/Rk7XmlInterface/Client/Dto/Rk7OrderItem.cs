/*
 * A data object for an order record, mapped for XmlSerializer onto a root element named
 * Rk7OrderItem with no namespace. Lock references and external IDs are child elements, extra
 * tables are a wrapped list, and every other value is an attribute on the root. The constructor
 * creates both lists, so they start empty rather than null when the XML leaves them out.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Информация о заказе.
    /// </summary>
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7OrderItem", Namespace = "")]
    public class Rk7OrderItem
    {
        /// <summary>
        /// XmlSerializer calls this parameterless constructor. Creating the lists here keeps
        /// ExternalId and ExtraTables empty, not null, for orders built in code or read from XML
        /// without those elements.
        /// </summary>
        public Rk7OrderItem()
        {
            ExternalId = new List<Rk7ExternalId>();
            ExtraTables = new List<Rk7RefItemBase>();
        }

        /// <summary>
        /// A child element holding a reference item. If the element is absent, the property stays
        /// null.
        /// </summary>
        [XmlElement("LockedByWaiter")]
        public Rk7RefItemBase LockedByWaiter { get; set; }

        [XmlElement("LockedByStation")]
        public Rk7RefItemBase LockedByStation { get; set; }

        /// <summary>
        /// XmlElement on a list writes each entry as a sibling ExternalID element directly under
        /// the root, with no wrapper element.
        /// </summary>
        [XmlElement("ExternalID")]
        public List<Rk7ExternalId> ExternalId { get; set; }

        /// <summary>
        /// Unlike ExternalID, these entries sit inside one ExtraTables element, and each entry is a
        /// child named item.
        /// </summary>
        [XmlArray("ExtraTables")]
        [XmlArrayItem("item")]
        public List<Rk7RefItemBase> ExtraTables { get; set; }

        /// <summary>
        /// If an int attribute is absent, the property keeps its default of 0.
        /// </summary>
        [XmlAttribute("OrderID")]
        public int OrderId { get; set; }

        [XmlAttribute("Version")]
        public int Version { get; set; }

        [XmlAttribute("crc32")]
        public int Crc32 { get; set; }

        /// <summary>
        /// If a string attribute is absent, the property stays null.
        /// </summary>
        [XmlAttribute("guid")]
        public string Guid { get; set; }

        /// <summary>
        /// An absent bool attribute leaves the property false.
        /// </summary>
        [XmlAttribute("dontcheckLicense")]
        public bool DontCheckLicense { get; set; }

        [XmlAttribute("promoCode")]
        public string PromoCode { get; set; }

        [XmlAttribute("locked")]
        public bool Locked { get; set; }

        [XmlAttribute("url")]
        public string Url { get; set; }

        [XmlAttribute("OrderName")]
        public string OrderName { get; set; }

        /// <summary>
        /// The XML names ending in Sum map to properties ending in Amount. Because these are int,
        /// an attribute value that is not an integer makes deserialization fail.
        /// </summary>
        [XmlAttribute("OrderSum")]
        public int Amount { get; set; }

        [XmlAttribute("ToPaySum")]
        public int ToPayAmount { get; set; }

        [XmlAttribute("PrepaySum")]
        public int PrepayAmount { get; set; }

        [XmlAttribute("PromisedSum")]
        public int PromisedAmount { get; set; }

        [XmlAttribute("PriceListSum")]
        public int PriceListAmount { get; set; }

        [XmlAttribute("TotalPieces")]
        public int TotalPieces { get; set; }

        /// <summary>
        /// An absent DateTime attribute leaves DateTime.MinValue.
        /// </summary>
        [XmlAttribute("CreateTime")]
        public DateTime CreateTime { get; set; }

        [XmlAttribute("FinishTime")]
        public DateTime FinishTime { get; set; }

        [XmlAttribute("Finished")]
        public bool Finished { get; set; }

        [XmlAttribute("Bill")]
        public bool Bill { get; set; }

        [XmlAttribute("ReceiptError")]
        public bool ReceiptError { get; set; }

        [XmlAttribute("Dessert")]
        public bool Dessert { get; set; }

        [XmlAttribute("bySeats")]
        public bool BySeats { get; set; }

        [XmlAttribute("ReadyExists")]
        public bool ReadyExists { get; set; }

        [XmlAttribute("WeightNeeded")]
        public bool WeightNeeded { get; set; }

        [XmlAttribute("BillTime")]
        public DateTime BillTime { get; set; }

        [XmlAttribute("DessertTime")]
        public DateTime DessertTime { get; set; }

        /// <summary>
        /// The table, waiter, order category, order type and defaulter each arrive as a flat ID,
        /// Code and Name trio of attributes rather than as nested elements.
        /// </summary>
        [XmlAttribute("TableID")]
        public int TableId { get; set; }

        [XmlAttribute("TableCode")]
        public int TableCode { get; set; }

        [XmlAttribute("TableName")]
        public string TableName { get; set; }

        [XmlAttribute("WaiterID")]
        public int WaiterId { get; set; }

        [XmlAttribute("WaiterCode")]
        public int WaiterCode { get; set; }

        [XmlAttribute("WaiterName")]
        public string WaiterName { get; set; }

        /// <summary>
        /// The property names spell out Category, while the XML attribute names use Categ.
        /// </summary>
        [XmlAttribute("OrderCategID")]
        public int OrderCategoryId { get; set; }

        [XmlAttribute("OrderCategCode")]
        public int OrderCategoryCode { get; set; }

        [XmlAttribute("OrderCategName")]
        public string OrderCategoryName { get; set; }

        [XmlAttribute("OrderTypeID")]
        public int OrderTypeId { get; set; }

        [XmlAttribute("OrderTypeCode")]
        public int OrderTypeCode { get; set; }

        [XmlAttribute("OrderTypeName")]
        public string OrderTypeName { get; set; }

        [XmlAttribute("DefaulterID")]
        public int DefaulterId { get; set; }

        [XmlAttribute("DefaulterCode")]
        public int DefaulterCode { get; set; }

        [XmlAttribute("DefaulterName")]
        public string DefaulterName { get; set; }
    }
}
