/*
 * Full order state as XML. Employees, station, category, type, table, guest type and restaurant
 * are reference child elements, and guests and external props sit inside wrapper elements. There
 * is also an optional delivery block and repeated Session elements. Ids, comments, times, version,
 * checksum, sums and status flags are attributes. Rk7OrderExt adds two more sums.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7Order", Namespace = "")]
    public class Rk7Order
    {
        /// <summary>
        /// These lists start empty rather than null. Guests and ExternalProps then still write
        /// empty wrapper elements, while an empty Sessions list writes nothing.
        /// </summary>
        public Rk7Order()
        {
            Guests = new List<Rk7GuestItem>();
            ExternalProps = new List<Rk7ExternalPropItem>();
            Sessions = new List<Rk7SessionItem>();
        }

        /// <summary>
        /// Reference children stay null unless they are set, and a null reference writes no
        /// element.
        /// </summary>
        [XmlElement("Creator")]
        public Rk7EmployeeItem Creator { get; set; }

        [XmlElement("Waiter")]
        public Rk7EmployeeItem Waiter { get; set; }

        [XmlElement("Station")]
        public Rk7RefItemBase Station { get; set; }

        [XmlElement("OrderCategory")]
        public Rk7RefItemBase OrderCategory { get; set; }

        [XmlElement("OrderType")]
        public Rk7RefItemBase OrderType { get; set; }

        [XmlElement("Table")]
        public Rk7RefItemBase Table { get; set; }

        [XmlElement("GuestType")]
        public Rk7RefItemBase GuestType { get; set; }

        [XmlElement("Restaurant")]
        public Rk7RefItemBase Restaurant { get; set; }

        /// <summary>
        /// XmlArray together with XmlArrayItem produces a Guests wrapper element that holds one
        /// Guest element for each Rk7GuestItem.
        /// </summary>
        [XmlArray("Guests")]
        [XmlArrayItem("Guest")]
        public List<Rk7GuestItem> Guests { get; set; }

        [XmlArray("ExternalProps")]
        [XmlArrayItem("Prop")]
        public List<Rk7ExternalPropItem> ExternalProps { get; set; }

        [XmlElement("DeliveryBlock")]
        public Rk7DeliveryBlock DeliveryBlock { get; set; }

        /// <summary>
        /// Unlike Guests, sessions have no wrapper: each one is a sibling Session element of the
        /// order.
        /// </summary>
        [XmlElement("Session")]
        public List<Rk7SessionItem> Sessions { get; set; }

        [XmlAttribute("visit")]
        public int Visit { get; set; }

        [XmlAttribute("orderIdent")]
        public int OrderIdent { get; set; }

        [XmlAttribute("url")]
        public string Url { get; set; }

        [XmlAttribute("persistentComment")]
        public string PersitentComment { get; set; }

        [XmlAttribute("nonPersistentComment")]
        public string NonPersistentComment { get; set; }

        [XmlAttribute("openTime")]
        public DateTime OpenTime { get; set; }

        /// <summary>
        /// Typed DateTime, so this value is read and written in xs:dateTime form rather than as a
        /// time span.
        /// </summary>
        [XmlAttribute("duration")]
        public DateTime Duration { get; set; }

        [XmlAttribute("holder")]
        public string Holder { get; set; }

        [XmlAttribute("promoCode")]
        public string PromoCode { get; set; }

        [XmlAttribute("orderName")]
        public string OrderName { get; set; }

        [XmlAttribute("seqNumber")]
        public int SequenceNumber { get; set; }

        [XmlAttribute("version")]
        public int Version { get; set; }

        /// <summary>
        /// Parsed as a signed 32-bit int, so a value outside that range makes deserialization
        /// throw.
        /// </summary>
        [XmlAttribute("crc32")]
        public int Crc32 { get; set; }

        [XmlAttribute("guid")]
        public string Guid { get; set; }

        [XmlAttribute("locked")]
        public bool Locked { get; set; }

        [XmlAttribute("deleted")]
        public bool Deleted { get; set; }

        /// <summary>
        /// The five sums are ints and are written even when zero; nothing here derives one sum from
        /// another.
        /// </summary>
        [XmlAttribute("orderSum")]
        public int Amount { get; set; }

        [XmlAttribute("prepaySum")]
        public int PrepayAmount { get; set; }

        [XmlAttribute("promisedSum")]
        public int PromisedAmount { get; set; }

        [XmlAttribute("discountSum")]
        public int DiscountAmount { get; set; }

        [XmlAttribute("unpaidSum")]
        public int UnpaidAmount { get; set; }

        [XmlAttribute("totalPieces")]
        public int TotalPieces { get; set; }

        [XmlAttribute("cookMins")]
        public int CookMins { get; set; }

        [XmlAttribute("paid")]
        public bool Paid { get; set; }

        [XmlAttribute("purchase")]
        public bool Purchase { get; set; }

        [XmlAttribute("finished")]
        public bool Finished { get; set; }
    }
}
