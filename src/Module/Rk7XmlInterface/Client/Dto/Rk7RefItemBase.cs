/*
 * Points to a directory entry by id, code, guid and name, all kept as strings. XmlSerializer
 * writes only the non-null ones, so a new instance becomes an element with no attributes.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7RefItemBase", Namespace = "" )]
    [Serializable]
    public class Rk7RefItemBase
    {
        [XmlAttribute( "id" )]
        public string Id { get; set; }

        [XmlAttribute( "code" )]
        public string Code { get; set; }

        [XmlAttribute( "guid" )]
        public string Guid { get; set; }

        [XmlAttribute( "name" )]
        public string Name { get; set; }
    }
}
