using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Обработка заказа
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "Rk7OrderCmdItem", Namespace = "")]
    public class Rk7OrderCmdItem
    {
        /// <summary>
        /// Уникальный идентификатор документа
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "guid")]
        public string Guid { get; set; }

        /// <summary>
        /// Номер документа в открытых заказах того дня
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "visit")]
        public Int32 Visit { get; set; }

        /// <summary>
        /// Внутренний идентификатор документа
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "orderIdent")]
        public Int32 OrderIdent { get; set; }
    }
}
