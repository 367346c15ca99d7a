/*
 * Describes the CalcOrder2 request. The constructor fixes the command type, creates an empty order
 * reference and turns per-seat calculation off. The caller then fills in the order, any payments
 * and the seat number.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdCalcOrder2", Namespace = "" )]
    [Serializable]
    public class Rk7CmdCalcOrder2 : Rk7CmdBase
    {
        public Rk7CmdCalcOrder2()
        {
            Command = Rk7CmdEnum.CalcOrder2;
            Order = new Rk7OrderCmdItem();
            IsCalcBySeats = false;
        }

        [XmlElement( "Order" )]
        public Rk7OrderCmdItem Order { get; set; }

        /// <summary>
        /// The constructor leaves this null, so the Payments wrapper is not written until a list is
        /// assigned.
        /// </summary>
        [XmlArray( "Payments" )]
        [XmlArrayItem( "Pay" )]
        public List<Rk7PayCmdItem> Payments { get; set; }

        [XmlAttribute( "calcBySeats" )]
        public bool IsCalcBySeats { get; set; }

        [XmlAttribute( "seat" )]
        public int SeatNumber { get; set; }
    }
}
