/*
 * Links a line_guid attribute, held in Guid, to a sessionID attribute, held in Id.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7NewSessionItem", Namespace = "")]
    public class Rk7NewSessionItem
    {
        [XmlAttribute("line_guid")]
        public string Guid { get; set; }

        [XmlAttribute("sessionID")]
        public int Id { get; set; }
    }
}
