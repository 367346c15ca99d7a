/*
 * Maps a restaurant element for XmlSerializer. Scalar settings are attributes, while two child
 * elements are read into objects: RIChildItems holds the nested cash groups, roles and service
 * schemes, and DeviceLicenses holds the device licenses. Through RIChildItems the restaurant sits
 * at the top of a tree. The roles and service schemes in that tree carry integer Restaurant
 * attributes of their own.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemRestaurant", Namespace = "")]
    public class Rk7ReferenceItemRestaurant : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        /// <summary>
        /// Neither child object is created by a constructor here, so each stays null when its
        /// element is absent. Callers must check for null before walking into it.
        /// </summary>
        [XmlElement(ElementName = "RIChildItems")]
        public Rk7ReferenceItemRestaurantChildItems RiChildItems { get; set; }

        [XmlElement(ElementName = "DeviceLicenses")]
        public Rk7ReferenceItemDeviceLicenses DeviceLicense { get; set; }
        

        [XmlAttribute("Address")]
        public string Address { get; set; }

        [XmlAttribute("AddressGUID")]
        public string AddressGuid { get; set; }

        [XmlAttribute("BasicCurrency")]
        public int BasicCurrency { get; set; }

        [XmlAttribute("Concept")]
        public int Concept { get; set; }
        
        [XmlAttribute("EditRight")]
        public int EditRight { get; set; }

        [XmlAttribute("ExtCode")]
        public string ExtCode { get; set; }

        [XmlAttribute("Franchise")]
        public int Franchise { get; set; }
        
        [XmlAttribute("FullRestaurantCode")]
        public string FullRestaurantCode { get; set; }

        /// <summary>
        /// LocationLat is read as Int32 and LocationLong as Int64, so each attribute's text must be
        /// a whole number within that range or deserialization throws.
        /// </summary>
        [XmlAttribute("LocationLat")]
        public int LocationLat { get; set; }

        [XmlAttribute("LocationLong")]
        public long LocationLong { get; set; }

        [XmlAttribute("NationalCurrency")]
        public int NationalCurrency { get; set; }

        /// <summary>
        /// OpeningDate stays as raw text; no date format is parsed or checked here.
        /// </summary>
        [XmlAttribute("OpeningDate")]
        public string OpeningDate { get; set; }

        [XmlAttribute("OperationHours")]
        public int OperationHours { get; set; }

        [XmlAttribute("Owner")]
        public string Owner { get; set; }

        [XmlAttribute("Region")]
        public int Region { get; set; }

        [XmlAttribute("RightLvl")]
        public long RightLevel { get; set; }

        [XmlAttribute("SH4Price")]
        public string Sh4Price { get; set; }

        [XmlAttribute("SH4TradeGroup")]
        public string Sh4TradeGroup { get; set; }

        [XmlAttribute("StoreHouseCode")]
        public string StoreHouseCode { get; set; }
    }
}
