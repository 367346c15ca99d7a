/*
 * Reads the same SystemInfo element as Rk7QueryResultGetSystemInfo, but into Rk7SystemInfo2, which
 * adds cash, waiter and common-shift members.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    [XmlSerializerFormat]
    [XmlRoot( "RK7QueryResult", Namespace = "" )]
    [Serializable]
    public class Rk7QueryResultGetSystemInfo2 : Rk7QueryResultBase
    {
        [XmlElement( "SystemInfo" )]
        public Rk7SystemInfo2 SystemInfo { get; set; }
    }
}
