/*
 * Collects a restaurant's nested items from RIChildItems, where TCashGroup, TRole and
 * TServiceScheme elements sit directly side by side.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemRestaurantChildItems", Namespace = "")]
    public class Rk7ReferenceItemRestaurantChildItems
    {
        /// <summary>
        /// XmlElement on a list flattens it: each TCashGroup child becomes one entry, with no
        /// wrapper element around the group.
        /// </summary>
        [XmlElement(ElementName = "TCashGroup")]
        public List<Rk7ReferenceItemCashGroup> CashGroups { get; set; }

        [XmlElement(ElementName = "TRole")]
        public List<Rk7ReferenceItemRole> Roles { get; set; }

        [XmlElement(ElementName = "TServiceScheme")]
        public List<Rk7ReferenceItemServiceScheme> ServiceSchemes { get; set; }
        
        public Rk7ReferenceItemRestaurantChildItems()
        {
            // All three lists start empty, so a restaurant with no roles gives Count 0. An empty
            // list writes no element at all.
            CashGroups = new List<Rk7ReferenceItemCashGroup>();
            Roles = new List<Rk7ReferenceItemRole>();
            ServiceSchemes = new List<Rk7ReferenceItemServiceScheme>();
        }
    }
}
