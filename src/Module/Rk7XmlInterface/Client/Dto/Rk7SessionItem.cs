/*
 * Describes one order session: where and by whom it was entered, plus the dishes, combos,
 * discounts, prepayments, payments and printed checks it contains. The constructor creates those
 * six lists empty, so serializing a new instance writes none of their elements. Station, Author,
 * Creator, Course, PriceScale and TradeGroup stay null and are omitted.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7SessionItem", Namespace = "" )]
    [Serializable]
    public class Rk7SessionItem : Rk7SessionItemBase
    {
        public Rk7SessionItem()
        {
            Dishes = new List<Rk7Dish>();
            Combos = new List<Rk7Combo>();
            Discounts = new List<Rk7DiscountItem>();
            Prepays = new List<Rk7PrepayItem>();
            Pays = new List<Rk7PayItem>();
            PrintCheckItems = new List<Rk7PrintCheckItem>();
        }

        [XmlElement( "Station" )]
        public Rk7RefItemBase Station { get; set; }

        [XmlElement( "Author" )]
        public Rk7EmployeeItem Author { get; set; }

        [XmlElement( "Creator" )]
        public Rk7EmployeeItem Creator { get; set; }

        [XmlElement( "Course" )]
        public Rk7RefItemBase Course { get; set; }

        /// <summary>
        /// Each list is written as repeated elements under the session with no wrapper element; for
        /// example, two dishes become two Dish elements.
        /// </summary>
        [XmlElement( "Dish" )]
        public List<Rk7Dish> Dishes { get; set; }

        [XmlElement( "Combo" )]
        public List<Rk7Combo> Combos { get; set; }

        [XmlElement( "Discount" )]
        public List<Rk7DiscountItem> Discounts { get; set; }

        [XmlElement( "Prepay" )]
        public List<Rk7PrepayItem> Prepays { get; set; }

        [XmlElement( "Pay" )]
        public List<Rk7PayItem> Pays { get; set; }

        [XmlElement( "PrintCheck" )]
        public List<Rk7PrintCheckItem> PrintCheckItems { get; set; }

        [XmlElement( "PriceScale" )]
        public Rk7RefItemBase PriceScale { get; set; }

        [XmlElement( "TradeGroup" )]
        public Rk7RefItemBase TradeGroup { get; set; }


        /// <summary>
        /// Both ints are always written, as 0 when unset, and a missing attribute reads back as 0.
        /// </summary>
        [XmlAttribute( "cookMins" )]
        public int CookMins { get; set; }

        [XmlAttribute( "sessionID" )]
        public int SessionId { get; set; }
    }
}
