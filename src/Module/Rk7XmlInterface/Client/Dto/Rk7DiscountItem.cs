/*
 * Discount line that inherits uni, line_guid and state from Rk7CheckItem. It adds Interface and
 * BonusType references, amount and maxamount, seat, card code and a deleted flag.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7DiscountItem", Namespace = "")]
    public class Rk7DiscountItem : Rk7CheckItem
    {
        /// <summary>
        /// The body is empty, but the Rk7CheckItem constructor still runs first, so State starts at
        /// Opened.
        /// </summary>
        public Rk7DiscountItem()
        {
            
        }

        [XmlElement("Interface")]
        public Rk7RefItemBase Interface { get; set; }

        [XmlElement("BonusType")]
        public Rk7RefItemBase BonusType { get; set; }

        /// <summary>
        /// Amount and MaxAmount are written even when they are zero, and nothing here checks one
        /// against the other.
        /// </summary>
        [XmlAttribute("amount")]
        public int Amount { get; set; }

        [XmlAttribute("maxamount")]
        public int MaxAmount { get; set; }

        [XmlAttribute("seat")]
        public int Seat { get; set; }

        [XmlAttribute("cardCode")]
        public string CardCode { get; set; }

        [XmlAttribute("deleted")]
        public bool Deleted { get; set; }
    }
}
