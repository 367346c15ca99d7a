/*
 * Holds the attributes that every server reply carries on its root RK7QueryResult element; each
 * response class derives from it and adds its own payload. Because all of them share that root
 * name, the reader must pick the concrete type for a command before deserializing.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Module.Rk7XmlInterface.Client.Dto.Request;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    [XmlSerializerFormat]
    [XmlRoot( "RK7QueryResult", Namespace = "" )]
    [Serializable]
    public class Rk7QueryResultBase
    {
        #region Свойства

        [XmlAttribute( "ServerVersion" )]
        public string ServerVersion { get; set; }

        [XmlAttribute( "XmlVersion" )]
        public int XmlVersion { get; set; }

        [XmlAttribute( "NetName" )]
        public string NetName { get; set; }

        /// <summary>
        /// Тип команды
        /// </summary>
        [XmlAttribute( "CMD" )]
        public Rk7CmdEnum Cmd { get; set; }

        /// <summary>
        /// Результат выполнения
        /// </summary>
        [XmlAttribute( "Status" )]
        public Rk7QueryResultStatusEnum Status { get; set; }

        /// <summary>
        /// Int attributes read as 0 when absent; a non-numeric value makes deserialization fail.
        /// </summary>
        [XmlAttribute( "RK7ErrorN" )]
        public int Rk7ErrorN { get; set; }

        [XmlAttribute( "ErrorText" )]
        public string ErrorText { get; set; }

        [XmlAttribute( "WorkTime" )]
        public int WorkTime { get; set; }

        /// <summary>
        /// Parsed in the XML Schema dateTime format, so text in another format makes
        /// deserialization fail.
        /// </summary>
        [XmlAttribute( "DateTime" )]
        public DateTime DateTime { get; set; }

        [XmlAttribute( "Processed" )]
        public int Processed { get; set; }

        #endregion Свойства
    }
}
