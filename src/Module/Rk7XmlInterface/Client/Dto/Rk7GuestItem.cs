/*
 * Guest record with a label, a closed flag, a card code and an interface id, code and name, all as
 * attributes.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// The root name is GuestItem, but inside Rk7Order each guest is written as a Guest element
    /// under Guests, because XmlArrayItem sets that name.
    /// </summary>
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("GuestItem", Namespace = "")]
    public class Rk7GuestItem
    {
        [XmlAttribute("GuestLabel")]
        public string GuestLabel { get; set; }

        [XmlAttribute("Closed")]
        public bool Closed { get; set; }

        [XmlAttribute("CardCode")]
        public string CardCode { get; set; }

        [XmlAttribute("IntfID")]
        public int InterfaceId { get; set; }

        [XmlAttribute("IntfCode")]
        public int InterfaceCode { get; set; }

        [XmlAttribute("IntfName")]
        public string InterfaceName { get; set; }
    }
}
