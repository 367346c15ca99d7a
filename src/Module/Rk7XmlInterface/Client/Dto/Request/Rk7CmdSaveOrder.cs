/*
 * Describes the SaveOrder request. The constructor creates an empty order reference, an empty
 * LockStation and an empty session list. A new instance therefore writes Order and LockStation
 * elements with no attributes until their fields are filled, and no Session elements.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdSaveOrder", Namespace = "" )]
    [Serializable]
    public class Rk7CmdSaveOrder : Rk7CmdBase
    {
        public Rk7CmdSaveOrder()
        {
            Command = Rk7CmdEnum.SaveOrder;
            Order = new Rk7OrderCmdItem();
            LockStation = new Rk7RefItemBase();
            Sessions = new List<Rk7SessionCmdItem>();
            IsDontCheckLicense = false;
            IsDeffered = false;
            IsSendToVdu = true;
        }

        [XmlElement( "Order" )]
        public Rk7OrderCmdItem Order { get; set; }

        /// <summary>
        /// Станция-отправитель
        /// </summary>
        [XmlElement( "LockStation" )]
        public Rk7RefItemBase LockStation { get; set; }

        /// <summary>
        /// Each session is written as its own Session element directly under the root, with no
        /// wrapper; an empty list writes nothing.
        /// </summary>
        [XmlElement( "Session" )]
        public List<Rk7SessionCmdItem> Sessions { get; set; }

        /// <summary>
        /// Не проверять лицензии при вызове команд
        /// </summary>
        [XmlAttribute( "dontcheckLicense" )]
        public bool IsDontCheckLicense { get; set; }

        /// <summary>
        /// This and dontcheckLicense default to false, while sendtovdu defaults to true.
        /// </summary>
        [XmlAttribute( "deffered" )]
        public bool IsDeffered { get; set; }

        [XmlAttribute( "sendtovdu" )]
        public bool IsSendToVdu { get; set; }
    }
}
