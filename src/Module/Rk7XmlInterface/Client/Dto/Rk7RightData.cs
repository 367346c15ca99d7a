/*
 * An element whose BinaryCoding attribute is read alongside its text content, which lands unparsed
 * in Data as a string.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [XmlSerializerFormat]
    [XmlRoot( "Rk7RightData", Namespace = "" )]
    [Serializable]
    public class Rk7RightData
    {
        [XmlAttribute( "BinaryCoding" )]
        public string BinaryCoding { get; set; }

        [XmlText]
        public string Data { get; set; }
    }
}
