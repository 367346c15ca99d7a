using System;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Базовый класс команд
    /// </summary>
    [XmlSerializerFormat]
    [XmlRoot( "Rk7CmdBase", Namespace = "" )]
    [Serializable]
    public class Rk7CmdBase
    {
        /// <summary>
        /// Тип команды
        /// </summary>
        [XmlAttribute( "CMD" )]
        public Rk7CmdEnum Command { get; set; }
    }
}
