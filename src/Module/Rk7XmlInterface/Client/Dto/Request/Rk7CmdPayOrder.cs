using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdPayOrder", Namespace = "" )]
    [Serializable]
    public class Rk7CmdPayOrder : Rk7CmdBase
    {
        /// <summary>
        /// Order, Station, Cashier and both makets stay null and are omitted from the XML unless
        /// assigned.
        /// </summary>
        public Rk7CmdPayOrder()
        {
            Command = Rk7CmdEnum.PayOrder;
            // XmlElement on a list writes each item as a sibling Payment element with no wrapper;
            // an empty list writes none.
            Payments = new List<Rk7PoPayCmdItem>();
            IsSendToVdu = true;
        }

        [XmlElement( "Order" )]
        public Rk7OrderCmdItem Order { get; set; }

        [XmlElement( "Station" )]
        public Rk7RefItemBase Station { get; set; }

        [XmlElement( "Cashier" )]
        public Rk7RefItemBase Cashier { get; set; }

        [XmlElement( "ReceiptMaket" )]
        public Rk7RefItemBase ReceiptMaket { get; set; }

        [XmlElement( "InvoiceMaket" )]
        public Rk7RefItemBase InvoiceMaket { get; set; }

        [XmlElement( "Payment" )]
        public List<Rk7PoPayCmdItem> Payments { get; set; }

        /// <summary>
        /// Left null by the constructor, so no PrintCheck element is written unless a list is
        /// assigned.
        /// </summary>
        [XmlElement( "PrintCheck" )]
        public List<Rk7PoPrintCheckCmdItem> PrintChecks { get; set; }

        /// <summary>
        /// Идентификатор, который необходимо дополнительно передавать при последующих вызовах команды CalcOrder2/PayOrder для проведения операций с несколькими счетами в режиме расчета/печати частей счета по местам.
        /// </summary>
        [XmlAttribute( "lockGuid" )]
        public string LockGuid { get; set; }

        /// <summary>
        /// Если true, то посчитать счет по местам, аналогично выполнению команды CalcOrder2 с calcBySeats=1.
        /// </summary>
        [XmlAttribute( "calcBySeats" )]
        public bool IsCalcBySeats { get; set; }

        /// <summary>
        /// Вывести клиенту на VDU итог по счету.
        /// </summary>
        [XmlAttribute( "sendtovdu" )]
        public bool IsSendToVdu { get; set; }

        /// <summary>
        /// Номер печатаемого гостем чека (0/отсутствует — первый, 1 — второй счет и т.д.).
        /// </summary>
        [XmlAttribute( "seat" )]
        public int Seat { get; set; }
    }
}
