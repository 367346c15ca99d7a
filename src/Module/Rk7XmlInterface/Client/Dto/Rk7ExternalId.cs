/*
 * Pair of strings written as the ExtSource and ExtID attributes; Rk7OrderItem keeps a list of
 * these as repeated ExternalID elements.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ExternalId", Namespace = "")]
    public class Rk7ExternalId
    {
        [XmlAttribute("ExtSource")]
        public string ExternalSource { get; set; }

        [XmlAttribute("ExtID")]
        public string ExternalId { get; set; }
    }
}
