/*
 * One visit in the GetOrderList reply, holding its guests and orders in Guests and Orders wrappers
 * plus the visit's attributes. The constructor starts both lists empty, so a visit with no Guests
 * or Orders element still has non-null lists.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7VisitItem", Namespace = "" )]
    [Serializable]
    public class Rk7VisitItem
    {
        public Rk7VisitItem()
        {
            Guests = new List<Rk7GuestItem>();
            Orders = new List<Rk7OrderItem>();
        }

        [XmlArray( "Guests" )]
        [XmlArrayItem( "Guest" )]
        public List<Rk7GuestItem> Guests { get; set; }

        [XmlArray( "Orders" )]
        [XmlArrayItem( "Order" )]
        public List<Rk7OrderItem> Orders { get; set; }

        [XmlAttribute( "VisitID" )]
        public int VisitId { get; set; }

        [XmlAttribute( "guid" )]
        public string Guid { get; set; }

        /// <summary>
        /// Accepts "true", "false", "1" or "0"; other text makes deserialization fail.
        /// </summary>
        [XmlAttribute( "Finished" )]
        public bool Finished { get; set; }

        [XmlAttribute( "GuestsCount" )]
        public int GuestsCount { get; set; }

        [XmlAttribute( "PersistentComment" )]
        public string PersistentComment { get; set; }

        [XmlAttribute( "NonPersistentComment" )]
        public string NonPersitentComment { get; set; }

        /// <summary>
        /// The id and code are ints, so a missing attribute reads as 0 and non-numeric text fails;
        /// the name stays a string.
        /// </summary>
        [XmlAttribute( "GuestTypeID" )]
        public int GuestTypeId { get; set; }

        [XmlAttribute( "GuestTypeCode" )]
        public int GuestTypeCode { get; set; }

        [XmlAttribute( "GuestTypeName" )]
        public string GuestTypeName { get; set; }
    }
}
