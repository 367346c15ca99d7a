/*
 * Maps a service check, read as a TServiceCheck element under a service scheme's RIChildItems.
 * Print and sorting settings are attributes. Print groups arrive as Data elements inside a
 * PrintGroups wrapper and are read with the same Rk7RightData type that roles use.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemServiceCheck", Namespace = "")]
    public class Rk7ReferenceItemServiceCheck : Rk7ReferenceItemHierarchyBaseNonVisual
    {
        [XmlArray("PrintGroups"), XmlArrayItem("Data")]
        public List<Rk7RightData> PrintGroups { get; set; }

        [XmlAttribute("BothPrintType")]
        public string BothPrintType { get; set; }
        
        [XmlAttribute("Common4Classif")]
        public bool IsCommon4Classif { get; set; }
        
        [XmlAttribute("Flags")]
        public string Flags { get; set; }
        
        [XmlAttribute("GroupSifr")]
        public int GroupSifr { get; set; }
        
        [XmlAttribute("Market")]
        public string Market { get; set; }
        
        /// <summary>
        /// OrderNum is parsed as a 64-bit number, so values beyond the Int32 range are accepted.
        /// </summary>
        [XmlAttribute("OrderNum")]
        public long OrderNumber { get; set; }
        
        [XmlAttribute("PackBeforePrint")]
        public bool IsPackBeforePrint { get; set; }
        
        /// <summary>
        /// Parent and Printer are kept as text, unlike GroupSifr and the market fields, so their
        /// values pass through unparsed.
        /// </summary>
        [XmlAttribute("Parent")]
        public string Parent { get; set; }

        [XmlAttribute("Printer")]
        public string Printer { get; set; }

        [XmlAttribute("RemindMaket")]
        public int RemindMaket { get; set; }

        [XmlAttribute("ReservPrint")]
        public int ReservPrint { get; set; }

        /// <summary>
        /// SortByCodes and SortByGroup are independent flags; nothing here stops both from being
        /// true.
        /// </summary>
        [XmlAttribute("SortByCodes")]
        public bool IsSortByCodes { get; set; }

        [XmlAttribute("SortByGroup")]
        public bool IsSortByGroup { get; set; }

        [XmlAttribute("TransferMarket")]
        public int TransferMarket { get; set; }

        [XmlAttribute("VoidMarket")]
        public int VoidMarket { get; set; }

        [XmlAttribute("WeightMarket")]
        public int WeightMarket { get; set; }

        [XmlAttribute("XMLPrinter")]
        public int XmlPrinter { get; set; }

        public Rk7ReferenceItemServiceCheck()
        {
            // Starting empty means a check without PrintGroups reads as Count 0 and writes back an
            // empty <PrintGroups/> wrapper.
            PrintGroups = new List<Rk7RightData>();
        }
    }
}
