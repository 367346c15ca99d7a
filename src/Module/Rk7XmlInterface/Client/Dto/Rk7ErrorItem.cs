/*
 * Error report that holds a numeric code and a text as attributes and an optional FaultyTag child
 * element.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ErrorItem", Namespace = "")]
    public class Rk7ErrorItem
    {
        [XmlElement("FaultyTag")]
        public Rk7FaultyTag FaultyTag { get; set; }

        /// <summary>
        /// Read from the RK7ErrorN attribute, and left at 0 when that attribute is missing.
        /// </summary>
        [XmlAttribute("RK7ErrorN")]
        public int Rk7ErrorNumber { get; set; }

        [XmlAttribute("ErrorText")]
        public string ErrorText { get; set; }
    }
}
