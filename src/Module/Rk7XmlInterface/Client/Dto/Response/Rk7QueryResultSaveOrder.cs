/*
 * Reads the SaveOrder reply. Repeated Error elements fill ErrorList, which the constructor starts
 * empty, and Order is read as the extended order type. Repeated Session elements fill SessionList,
 * which no constructor initializes.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    [XmlSerializerFormat]
    [XmlRoot( "RK7QueryResult", Namespace = "" )]
    [Serializable]
    public class Rk7QueryResultSaveOrder : Rk7QueryResultBase
    {
        public Rk7QueryResultSaveOrder()
        {
            ErrorList = new List<Rk7ErrorItem>();
        }

        [XmlElement( "Error" )]
        public List<Rk7ErrorItem> ErrorList { get; set; }

        [XmlElement( "Order" )]
        public Rk7OrderExt Order { get; set; }

        [XmlElement( "Session" )]
        public List<Rk7NewSessionItem> SessionList { get; set; }
    }
}
