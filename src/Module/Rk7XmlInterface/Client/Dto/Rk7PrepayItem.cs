/*
 * A prepayment entry mapped to XML: everything of a payment plus an optional Reason element and a
 * "promised" flag attribute.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7PrepayItem", Namespace = "")]
    public class Rk7PrepayItem : Rk7PayItem
    {
        public Rk7PrepayItem()
        {
            // A missing "promised" attribute leaves this false.
            IsPromised = false;
        }

        [XmlElement(ElementName = "Reason")]
        public Rk7RefItemBase Reason { get; set; }

        [XmlAttribute(AttributeName = "promised")]
        public bool IsPromised { get; set; }
    }
}
