/*
 * Holds line attributes shared by session entries. The four time values are kept as raw strings,
 * so no date parsing happens here and any text the server sends is accepted.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7SessionItemBase", Namespace = "" )]
    [Serializable]
    public class Rk7SessionItemBase
    {
        [XmlAttribute( "uni" )]
        public string Uni { get; set; }

        [XmlAttribute( "line_guid" )]
        public string LineGuid { get; set; }

        /// <summary>
        /// XmlSerializer reads these two bools from "true", "false", "1" or "0"; any other text
        /// makes deserialization fail.
        /// </summary>
        [XmlAttribute( "isDraft" )]
        public bool IsDraft { get; set; }

        [XmlAttribute( "printed" )]
        public bool Printed { get; set; }

        [XmlAttribute( "printTime" )]
        public string PrintTime { get; set; }

        [XmlAttribute( "remindTime" )]
        public string RemindTime { get; set; }

        [XmlAttribute( "readyTime" )]
        public string ReadyTime { get; set; }

        [XmlAttribute( "startService" )]
        public string StartService { get; set; }
    }
}
