/*
 * Reads the GetOrderList reply. Each Visit element directly under the root becomes one list entry,
 * with no wrapper, and lastVersion is read as an int. The constructor starts Visits as an empty
 * list.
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
    public class Rk7QueryResultGetOrderList : Rk7QueryResultBase
    {
        public Rk7QueryResultGetOrderList()
        {
            Visits = new List<Rk7VisitItem>();
        }

        [XmlElement( "Visit" )]
        public List<Rk7VisitItem> Visits { get; set; }

        [XmlAttribute( "lastVersion" )]
        public int LastVersion { get; set; }
    }
}
