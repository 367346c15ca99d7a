/*
 * Maps a role with four right lists, each in its own wrapper element (Rights, OpRights,
 * Privileges, Reports) holding Data children read as Rk7RightData. It also carries attributes,
 * including an integer Restaurant.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemRole", Namespace = "")]
    public class Rk7ReferenceItemRole : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        /// <summary>
        /// The same item name, Data, is reused in every wrapper, so only the enclosing element
        /// decides which list an entry joins.
        /// </summary>
        [XmlArray("Rights"), XmlArrayItem("Data")]
        public List<Rk7RightData> Rights { get; set; }

        [XmlArray("OpRights"), XmlArrayItem("Data")]
        public List<Rk7RightData> OpRights { get; set; }

        [XmlArray("Privileges"), XmlArrayItem("Data")]
        public List<Rk7RightData> Privileges { get; set; }

        [XmlArray("Reports"), XmlArrayItem("Data")]
        public List<Rk7RightData> Reports { get; set; }


        [XmlAttribute("CreateBasis")]
        public int CreateBasis { get; set; }

        [XmlAttribute("EditRight")]
        public long EditRight { get; set; }

        [XmlAttribute("GCExtCode")]
        public int GcExtCode { get; set; }

        [XmlAttribute("Restaurant")]
        public int Restaurant { get; set; }

        public Rk7ReferenceItemRole()
        {
            // All four lists start empty, so a role missing any wrapper still exposes Count 0 for
            // that list.
            Rights = new List<Rk7RightData>();
            OpRights = new List<Rk7RightData>();
            Privileges = new List<Rk7RightData>();
            Reports = new List<Rk7RightData>();
        }
    }
}
