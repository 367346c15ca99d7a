/*
 * Reads the SystemInfo element of the second system-information reply. It holds references to the
 * business period, cash, cash group, restaurant and waiter, a common-shift block, and the process
 * id, restaurant code and uptime attributes.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "SystemInfo", Namespace = "" )]
    [Serializable]
    public class Rk7SystemInfo2
    {
        public Rk7SystemInfo2()
        {
            ProcessId = 0;
            RestaurantCode = 0;
            // Stays DateTime.MinValue until an uptime attribute is read. Being a value type, it is
            // always written when serialized, and text that is not an XML Schema dateTime fails
            // deserialization.
            UpTime = DateTime.MinValue;
        }

        [XmlElement( "BusinessPeriod" )]
        public Rk7RefItemBase BusinessPeriod { get; set; }

        [XmlElement( "Cash" )]
        public Rk7RefItemBase Cash { get; set; }

        [XmlElement( "CashGroup" )]
        public Rk7RefItemBase CashGroup { get; set; }

        [XmlElement( "Restaurant" )]
        public Rk7RefItemBase Restaurant { get; set; }

        [XmlElement( "Waiter" )]
        public Rk7RefItemBase Waiter { get; set; }

        [XmlElement( "CommonShift" )]
        public Rk7CommonShift CommonShift { get; set; }

        [XmlAttribute( "ProcessID" )]
        public int ProcessId { get; set; }

        [XmlAttribute( "RestCode" )]
        public int RestaurantCode { get; set; }

        [XmlAttribute( "uptime" )]
        public DateTime UpTime { get; set; }
    }
}
