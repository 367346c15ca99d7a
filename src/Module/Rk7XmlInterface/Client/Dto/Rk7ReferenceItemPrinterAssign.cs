/*
 * Describes printer assignments as Ident and Printer attribute pairs, plus a list wrapper that
 * reads them from an <Items> element of <Item> children.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemPrinterAssign", Namespace = "")]
    public class Rk7ReferenceItemPrinterAssign
    {
        /// <summary>
        /// Номер принтера
        /// </summary>
        [XmlAttribute("Ident")]
        public int Ident { get; set; }

        /// <summary>
        /// Принтер к которому привязан переферийный принтер Ident
        /// </summary>
        [XmlAttribute("Printer")]
        public string Printer { get; set; }
    }

    /// <summary>
    /// This type has no XmlRoot, so as a document root its element name defaults to the class name,
    /// for example &lt;Rk7ReferenceItemPrinterAssignList&gt;&lt;Items&gt;&lt;Item Ident="1"
    /// Printer="..."/&gt;&lt;/Items&gt;&lt;/Rk7ReferenceItemPrinterAssignList&gt;.
    /// </summary>
    public class Rk7ReferenceItemPrinterAssignList
    {
        [XmlArray("Items"), XmlArrayItem("Item")]
        public List<Rk7ReferenceItemPrinterAssign> Items { get; set; }

        public Rk7ReferenceItemPrinterAssignList()
        {
            // Starting empty gives Count 0 rather than null when the <Items> element is missing.
            Items = new List<Rk7ReferenceItemPrinterAssign>();
        }
    }
}
