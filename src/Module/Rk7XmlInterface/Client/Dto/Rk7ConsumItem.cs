/*
 * Consumption entry: a reference item extended with an Author child element and an amount
 * attribute. Rk7DishAncestor holds these as Consum elements.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ConsumItem", Namespace = "")]
    public class Rk7ConsumItem : Rk7RefItemBase
    {
        /// <summary>
        /// Stays null unless it is set, and a null Author writes no element.
        /// </summary>
        [XmlElement("Author")]
        public Rk7RefItemBase Author { get; set; }

        [XmlAttribute("amount")]
        public int Amount { get; set; }
    }
}
