/*
 * Name and value string pair written as attributes; Rk7Order lists these as Prop elements inside
 * an ExternalProps wrapper.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ExternalPropItem", Namespace = "")]
    public class Rk7ExternalPropItem
    {
        [XmlAttribute("name")]
        public string Name { get; set; }

        [XmlAttribute("value")]
        public string Value { get; set; }
    }
}
