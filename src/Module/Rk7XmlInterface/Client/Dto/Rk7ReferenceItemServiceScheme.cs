/*
 * Maps a service scheme, read as a TServiceScheme element in a restaurant's child items, holding
 * its TServiceCheck elements from RIChildItems.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemServiceScheme", Namespace = "")]
    public class Rk7ReferenceItemServiceScheme : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        /// <summary>
        /// With no constructor here, this list is null, not empty, when RIChildItems is absent.
        /// </summary>
        [XmlArray("RIChildItems"), XmlArrayItem("TServiceCheck")]
        public List<Rk7ReferenceItemServiceCheck> ServiceChecks { get; set; }

        [XmlAttribute("EditRight")]
        public long EditRight { get; set; }

        [XmlAttribute("Restaurant")]
        public int Restaurant { get; set; }
    }
}
