/*
 * Adds quantity, srcQuantity and seat to Rk7DishAncestor. Because Rk7Dish and Rk7ComboItem both
 * derive from this class, they share these attributes.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Базовый класс для элементов-блюд (<see cref="Rk7Dish"/> и <see cref="Rk7Combo"/>).
    /// </summary>
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7DishItem", Namespace = "")]
    public class Rk7DishItem : Rk7DishAncestor
    {
        [XmlAttribute("quantity")]
        public int Quantity { get; set; }

        /// <summary>
        /// Held separately from quantity, and this class sets no relation between the two values.
        /// </summary>
        [XmlAttribute("srcQuantity")]
        public int SourceQuantity { get; set; }

        [XmlAttribute("seat")]
        public int Seat { get; set; }
    }
}
