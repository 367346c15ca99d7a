/*
 * Describes an order session for XML requests. It extends Rk7SessionItemBase with four reference
 * items (station, author, creator and course), four repeated-element lists (dishes, combos,
 * discounts and prepays) and a fixedPrice flag. The constructor creates every reference item and
 * list up front, so callers can fill them in without allocating anything first.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Обработка сессионного заказа.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "Rk7SessionCmdItem", Namespace = "")]
    public class Rk7SessionCmdItem : Rk7SessionItemBase
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public Rk7SessionCmdItem()
        {
            // A non-null object is always written as an element, so Station, Author, Creator and
            // Course appear in the output unless a caller sets them to null.
            Station = new Rk7RefItemBase();
            Author = new Rk7RefItemBase();
            Creator = new Rk7RefItemBase();
            Course = new Rk7RefItemBase();
            // Each list is written as repeated Dish, Combo, Discount or Prepay elements with no
            // wrapper element; an empty list writes nothing, so unused lists leave no trace in the
            // XML.
            Dishes = new List<Rk7DishItem>();
            Combos = new List<Rk7ComboItem>();
            Discounts = new List<Rk7DiscountItem>();
            Prepays = new List<Rk7PrepayItem>();
        }

        /// <summary>
        /// Станция заказа
        /// </summary>
        [XmlElementAttribute(ElementName = "Station")]
        public Rk7RefItemBase Station { get; set; }

        /// <summary>
        /// Автор заказа
        /// </summary>
        [XmlElementAttribute(ElementName = "Author")]
        public Rk7RefItemBase Author { get; set; }

        /// <summary>
        /// Создатель заказа
        /// </summary>
        [XmlElementAttribute(ElementName = "Creator", Type = typeof (Rk7RefItemBase))]
        public Rk7RefItemBase Creator { get; set; }

        /// <summary>
        /// Категория курса заказа
        /// </summary>
        [XmlElementAttribute(ElementName = "Course")]
        public Rk7RefItemBase Course { get; set; }

        /// <summary>
        /// Блюда
        /// </summary>
        [XmlElementAttribute(ElementName = "Dish")]
        public List<Rk7DishItem> Dishes { get; set; }

        /// <summary>
        /// Комбо
        /// </summary>
        [XmlElementAttribute(ElementName = "Combo")]
        public List<Rk7ComboItem> Combos { get; set; }

        /// <summary>
        /// Скидки
        /// </summary>
        [XmlElementAttribute(ElementName = "Discount")]
        public List<Rk7DiscountItem> Discounts { get; set; }

        /// <summary>
        /// Предварительные оплаты
        /// </summary>
        [XmlElementAttribute(ElementName = "Prepay")]
        public List<Rk7PrepayItem> Prepays { get; set; }

        /// <summary>
        /// A bool attribute, so it is always written, as true or false, and it is false when left
        /// unset.
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "fixedPrice")]
        public Boolean IsFixedPrice { get; set; }
    }
}
