/*
 * Describes one payment inside a check-print request. It extends Rk7PayItem with tip-charge and
 * terminal references written as child elements and a tip amount written as an attribute.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// The root name applies only when this type is serialized on its own; when nested, the
    /// containing property's element name is used instead.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "Rk7PoPayCmdItem", Namespace = "")]
    public class Rk7PoPayCmdItem : Rk7PayItem
    {
        /// <summary>
        /// Начисление чаевых
        /// </summary>
        [XmlElementAttribute(ElementName = "TipCharge")]
        public Rk7RefItemBase TipCharge { get; set; }

        /// <summary>
        /// Торговый терминал
        /// </summary>
        [XmlElementAttribute(ElementName = "TerminalMaket")]
        public Rk7RefItemBase TerminalMaket { get; set; }

        /// <summary>
        /// Сумма
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "tipAmount")]
        public Int32 TipAmount { get; set; }
    }
}
