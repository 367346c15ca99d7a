/*
 * Holds the text of a lax child element as a string; Rk7ErrorItem carries this object as its
 * FaultyTag element.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7FaultyTag", Namespace = "")]
    public class Rk7FaultyTag
    {
        [XmlElement("lax")]
        public string Lax { get; set; }
    }
}
