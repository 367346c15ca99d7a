/*
 * Reads a GetRefData reply whose RK7Reference element is deserialized into the type argument, so
 * the caller picks the reference class for each request; TReference has no constraint.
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
    public class Rk7QueryResultGetRefData<TReference> : Rk7QueryResultBase
    {
        [XmlElement( "RK7Reference" )]
        public TReference Rk7Reference { get; set; }
    }
}
