/*
 * Reads a reference-list reply. The RK7RefList wrapper holds one RK7Reference element per
 * reference, each read into an Rk7Reference. The constructor starts the list empty rather than
 * null.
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
    public class Rk7QueryResultGetRefList : Rk7QueryResultBase
    {
        public Rk7QueryResultGetRefList()
        {
            Rk7References = new List<Rk7Reference>();
        }

        [XmlArray( "RK7RefList" )]
        [XmlArrayItem( "RK7Reference" )]
        public List<Rk7Reference> Rk7References { get; set; }
    }
}
