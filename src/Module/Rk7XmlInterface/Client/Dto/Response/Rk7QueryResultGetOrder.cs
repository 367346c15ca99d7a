/*
 * Reads the GetOrder reply, whose only payload beyond the shared attributes is the Order element.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    [XmlSerializerFormat]
    [XmlRoot( "RK7QueryResult", Namespace = "" )]
    [Serializable]
    public class Rk7QueryResultGetOrder : Rk7QueryResultBase
    {
        [XmlElement( "Order" )]
        public Rk7Order Order { get; set; }
    }
}
