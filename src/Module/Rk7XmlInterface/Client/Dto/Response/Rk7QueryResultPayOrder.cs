/*
 * Reads the PayOrder reply. Repeated PrintCheck elements directly under the root fill PrintChecks,
 * which the constructor starts empty. PrintCheckWarning is taken as the text of its element.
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
    public class Rk7QueryResultPayOrder : Rk7QueryResultBase
    {
        public Rk7QueryResultPayOrder()
        {
            PrintChecks = new List<Rk7PrintCheckItem>();
        }

        [XmlElement( "PrintCheck" )]
        public List<Rk7PrintCheckItem> PrintChecks { get; set; }

        [XmlElement( "PrintCheckWarning" )]
        public string PrintCheckWarning { get; set; }
    }
}
