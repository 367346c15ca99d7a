/*
 * Delivery details that Rk7Order carries as its DeliveryBlock element: a state number, eight
 * timestamps, a zone id and name, an order prefix and a take-out flag, all as attributes.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7DeliveryBlock", Namespace = "")]
    public class Rk7DeliveryBlock
    {
        /// <summary>
        /// Kept as a raw int, since no enum in this class maps its values.
        /// </summary>
        [XmlAttribute("deliveryState")]
        public int DeliveryState { get; set; }

        /// <summary>
        /// None of the DateTime properties is nullable. An unset time is written as
        /// DateTime.MinValue rather than left out, and a missing attribute reads back as MinValue.
        /// </summary>
        [XmlAttribute("startTime")]
        public DateTime StartTime { get; set; }

        [XmlAttribute("travelTime")]
        public DateTime TravelTime { get; set; }

        [XmlAttribute("deliveryTime")]
        public DateTime DeliveryTime { get; set; }

        [XmlAttribute("forwarderSendTime")]
        public DateTime ForwarderSendTime { get; set; }

        [XmlAttribute("forwarderReturnTime")]
        public DateTime ForwarderReturnTime { get; set; }

        [XmlAttribute("realDeliveryTime")]
        public DateTime RealDeliveryTime { get; set; }

        [XmlAttribute("lastProcessTime")]
        public DateTime LastProcessTime { get; set; }

        [XmlAttribute("minCookTime")]
        public DateTime MinCookTime { get; set; }

        [XmlAttribute("zoneID")]
        public int ZoneId { get; set; }

        /// <summary>
        /// ZoneName and OrderPrefix are left out of the output when they are null, unlike the int,
        /// bool and DateTime attributes.
        /// </summary>
        [XmlAttribute("zoneName")]
        public string ZoneName { get; set; }

        [XmlAttribute("orderPrefix")]
        public string OrderPrefix { get; set; }

        [XmlAttribute("isTakeOut")]
        public bool IsTakeOut { get; set; }
    }
}
