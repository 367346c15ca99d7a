/*
 * Defines a payment command item for XML serialization: a reference item from Rk7RefItemBase plus
 * a payment sum written as the amount attribute.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "Rk7PayCmdItem", Namespace = "")]
    public class Rk7PayCmdItem : Rk7RefItemBase
    {
        /// <summary>
        /// Сумма платежа
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "amount")]
        public Int32 Amount { get; set; }
    }
}
