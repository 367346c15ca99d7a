/*
 * Describes the GetOrder request, which carries only the command type and an order reference; the
 * constructor supplies both, so a new instance writes an empty Order element.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdGetOrder", Namespace = "" )]
    [Serializable]
    public class Rk7CmdGetOrder : Rk7CmdBase
    {
        public Rk7CmdGetOrder()
        {
            Command = Rk7CmdEnum.GetOrder;
            Order = new Rk7OrderCmdItem();
        }

        [XmlElement( "Order" )]
        public Rk7OrderCmdItem Order { get; set; }
    }
}
