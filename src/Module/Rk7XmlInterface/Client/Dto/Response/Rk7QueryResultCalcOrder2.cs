/*
 * Reads the CalcOrder2 reply. It holds the calculated order, a Payments list of Pay elements that
 * reuses the request's payment item type, and a Bindings list of Binding elements. No constructor
 * initializes any of the three.
 */
using System;
using System.Xml.Serialization;
using System.ServiceModel;
using Module.Rk7XmlInterface.Client.Dto.Request;
using System.Collections.Generic;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    [XmlSerializerFormat]
    [XmlRoot( "RK7QueryResult", Namespace = "" )]
    [Serializable]
    public class Rk7QueryResultCalcOrder2 : Rk7QueryResultBase
    {
        [XmlElement( "Order" )]
        public Rk7Order Order { get; set; }

        [XmlArray( "Payments" )]
        [XmlArrayItem( "Pay" )]
        public List<Rk7PayCmdItem> Payments { get; set; }

        [XmlArray( "Bindings" )]
        [XmlArrayItem( "Binding" )]
        public List<Rk7CalcOrder2LineBinding> Bindings { get; set; }
    }
}
