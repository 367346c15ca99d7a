/*
 * Shared base that holds the Modi, Discount, Void and Consum child lists and the price attribute.
 * Dish items and combo components derive from it and so serialize these members the same way.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Базовый класс для Rk7DishItem и Rk7ComboComponent.
    /// </summary>
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7DishAncestor", Namespace = "")]
    public class Rk7DishAncestor : Rk7CheckItem
    {
        public Rk7DishAncestor()
        {
            // All four lists are created here, so callers can add to them directly and
            // XmlSerializer fills them in place. An empty list produces no elements.
            Modificators = new List<Rk7ModificatorItem>();
            Discounts = new List<Rk7DiscountItem>();
            Voids = new List<Rk7VoidItem>();
            Consums = new List<Rk7ConsumItem>();
        }

        /// <summary>
        /// Each list is written as repeated sibling elements named Modi, Discount, Void or Consum,
        /// with no wrapper around them.
        /// </summary>
        [XmlElement("Modi")]
        public List<Rk7ModificatorItem> Modificators { get; set; }

        [XmlElement("Discount")]
        public List<Rk7DiscountItem> Discounts { get; set; }

        [XmlElement("Void")]
        public List<Rk7VoidItem> Voids { get; set; }

        [XmlElement("Consum")]
        public List<Rk7ConsumItem> Consums { get; set; }

        [XmlAttribute("price")]
        public int Price { get; set; }
    }
}
