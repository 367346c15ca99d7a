/*
 * Builds a check-print request body: a list of payments written as repeated Payment elements, plus
 * line_guid and seat attributes.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "Rk7PoPrintCheckCmdItem", Namespace = "")]
    public class Rk7PoPrintCheckCmdItem
    {
        /// <summary>
        /// Коструктор
        /// </summary>
        public Rk7PoPrintCheckCmdItem()
        {
            // Created in the constructor so callers can add payments without a null check; an
            // empty list writes no Payment elements.
            Payments = new List<Rk7PoPayCmdItem>();
        }

        /// <summary>
        /// Оплаты
        /// </summary>
        [XmlElementAttribute(ElementName = "Payment")]
        public List<Rk7PoPayCmdItem> Payments { get; set; }

        /// <summary>
        /// When null, XmlSerializer leaves out the line_guid attribute.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "line_guid")]
        public String LineGuid { get; set; }

        /// <summary>
        /// As a value type, seat is always written, as 0 when left unset.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "seat")]
        public Int32 Seat { get; set; }
    }
}
