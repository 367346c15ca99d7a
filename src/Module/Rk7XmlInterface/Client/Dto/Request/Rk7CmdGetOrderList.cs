/*
 * Describes the GetOrderList request with optional waiter and table filters. The constructor
 * leaves both filters null, which XmlSerializer omits. It also asks for open orders only, with
 * identifiers, codes and names included.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdGetOrderList", Namespace = "" )]
    [Serializable]
    public class Rk7CmdGetOrderList : Rk7CmdBase
    {
        public Rk7CmdGetOrderList()
        {
            Command = Rk7CmdEnum.GetOrderList;
            Waiter = null;
            Table = null;
            IsOnlyOpened = true;
            IsNeedIdents = 1;
            IsNeedCodes = 1;
            IsNeedNames = 1;
        }

        [XmlElement( "Waiter" )]
        public Rk7RefItemBase Waiter { get; set; }

        [XmlElement( "Table" )]
        public Rk7RefItemBase Table { get; set; }

        /// <summary>
        /// Written as "true" or "false", while the three need flags below are ints and are written
        /// as "1" by default.
        /// </summary>
        [XmlAttribute( "onlyOpened" )]
        public bool IsOnlyOpened { get; set; }

        [XmlAttribute( "needIdents" )]
        public int IsNeedIdents { get; set; }

        [XmlAttribute( "needCodes" )]
        public int IsNeedCodes { get; set; }

        [XmlAttribute( "needNames" )]
        public int IsNeedNames { get; set; }
    }
}
