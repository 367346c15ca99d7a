/*
 * Adds void details to Rk7CheckItem: the author reference, a dateTime attribute parsed as an XML
 * Schema dateTime, and quantity and amount read as ints. The constructor sets the same defaults
 * the types already have, except OpenName, which starts empty rather than null, so openName="" is
 * written.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7VoidItem", Namespace = "" )]
    [Serializable]
    public class Rk7VoidItem : Rk7CheckItem
    {
        public Rk7VoidItem()
        {
            CreateTime = DateTime.MinValue;
            Quantity = 0;
            Amount = 0;
            OpenName = string.Empty;
        }

        [XmlElement( "Author" )]
        public Rk7RefItemBase Author { get; set; }

        [XmlAttribute( "dateTime" )]
        public DateTime CreateTime { get; set; }

        [XmlAttribute( "quantity" )]
        public int Quantity { get; set; }

        [XmlAttribute( "amount" )]
        public int Amount { get; set; }

        [XmlAttribute( "openName" )]
        public string OpenName { get; set; }
    }
}
