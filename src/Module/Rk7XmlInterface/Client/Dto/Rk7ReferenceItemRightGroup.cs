/*
 * Maps a group of rights: its own attributes, plus the TRight elements inside RIChildItems, each
 * read into a Rk7ReferenceItemRight.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemRightGroup", Namespace = "")]
    public class Rk7ReferenceItemRightGroup : Rk7ReferenceItemBase
    {
        [XmlArray("RIChildItems"), XmlArrayItem("TRight")]
        public List<Rk7ReferenceItemRight> Rights { get; set; }

        [XmlAttribute("AltName")]
        public string AlternativeName { get; set; }

        [XmlAttribute("AssignChildsOnServer")]
        public bool IsAssignChildsOnServer { get; set; }

        [XmlAttribute("EditRight")]
        public long EditRight { get; set; }

        [XmlAttribute("Name")]
        public string RemoteName { get; set; }

        [XmlAttribute("UCSPreset")]
        public string UcsPreset { get; set; }

        public Rk7ReferenceItemRightGroup()
        {
            // Starting empty means a group without RIChildItems has no rights rather than a null
            // list. Writing it back emits an empty <RIChildItems/> wrapper.
            Rights = new List<Rk7ReferenceItemRight>();
        }
    }
}
