/*
 * Reads a system-information reply whose SystemInfo element is deserialized as Rk7SystemInfo;
 * Rk7QueryResultGetSystemInfo2 reads the same element name into Rk7SystemInfo2.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;
using Module.Rk7XmlInterface.Client.Dto.Request;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    [XmlSerializerFormat]
    [XmlRoot( "RK7QueryResult", Namespace = "" )]
    [Serializable]
    public class Rk7QueryResultGetSystemInfo : Rk7QueryResultBase
    {
        [XmlElement( "SystemInfo" )]
        public Rk7SystemInfo SystemInfo { get; set; }
    }
}
