/*
 * Maps one menu item element onto a plain object for XmlSerializer. Every value this class
 * declares, except RecommendedItems, is read from an attribute on the element. RecommendedItems is
 * the only child content, and it holds further menu items of the same type. Several C# names
 * differ from the XML names, such as AllowPurchasing read into IsAllowPurchasing, Qnt read into
 * Quantity, and SalesTerms_ attributes read into SalesTerms properties. Because the binding goes
 * only through the XmlAttribute strings, renaming a property leaves the XML unchanged, but editing
 * a string changes what is read. The constructor prepares the list before any data arrives.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// The XmlRoot name and empty namespace only apply when a menu item is serialized as the
    /// document root. Inside RecommendedItems, each entry is written as an
    /// &lt;Rk7ReferenceItemMenuItem&gt; element named after the type, within a
    /// &lt;RecommendedItems&gt; wrapper, and each entry can hold its own recommendations to any
    /// depth.
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemMenuItem", Namespace = "")]
    public class Rk7ReferenceItemMenuItem : Rk7ReferenceItemHierarchyBase
    {
        /// <summary>
        /// Рекомендуемые к продаже вместе с блюдом блюда
        /// </summary>
        public List<Rk7ReferenceItemMenuItem> RecommendedItems { get; set; }

        [XmlAttribute("AddLineMode")]
        public string AddLineMode { get; set; }
        
        /// <summary>
        /// Boolean attributes accept the XML Schema forms true, false, 1 and 0; any other text
        /// makes deserialization throw.
        /// </summary>
        [XmlAttribute("AllowPurchasing")]
        public bool IsAllowPurchasing { get; set; }
        
        [XmlAttribute("AltPortion")]
        public string AlternativePortion { get; set; }
        
        [XmlAttribute("AltShortName")]
        public string AlternativeShortName { get; set; }
        
        /// <summary>
        /// Integer attributes like this one must parse as whole numbers in Int32 range. If the
        /// attribute is absent, the property stays 0. On write a value-type property is always
        /// emitted, even at 0, so an absent attribute does not survive a round trip as absent.
        /// </summary>
        [XmlAttribute("AvailabilitySchedule")]
        public int AvailabilitySchedule { get; set; }
        
        /// <summary>
        /// String attributes are carried as raw text. A missing attribute reads back as null and a
        /// null string is left out on write, so null and empty stay distinct.
        /// </summary>
        [XmlAttribute("BarCodes")]
        public string BarCodes { get; set; }
        
        [XmlAttribute("BarcodesFullInfo")]
        public string BarcodesFullInfo { get; set; }
        
        [XmlAttribute("BarCodesText")]
        public string BarCodesText { get; set; }
        
        [XmlAttribute("CategPath")]
        public string CategPath { get; set; }
        
        [XmlAttribute("ChangeQntOnce")]
        public bool IsChangeQuantityOnce { get; set; }
        
        [XmlAttribute("ChangeToCombo")]
        public int ChangeToCombo { get; set; }
        
        [XmlAttribute("ComboDiscount")]
        public int ComboDiscount { get; set; }
        
        [XmlAttribute("ComboJoinMode")]
        public string ComboJoinMode { get; set; }
        
        [XmlAttribute("ComboScheme")]
        public int ComboScheme { get; set; }
        
        [XmlAttribute("ComboSplitMode")]
        public string ComboSplitMode { get; set; }
        
        [XmlAttribute("Comment")]
        public string Comment { get; set; }
        
        [XmlAttribute("ConfirmQnt")]
        public int ConfirmQuantity { get; set; }
        
        [XmlAttribute("CookMins")]
        public int CookMins { get; set; }
        
        [XmlAttribute("DefTarifTimeLimit")]
        public int DefTarifTimeLimit { get; set; }
        
        [XmlAttribute("DontPack")]
        public bool IsDontPack { get; set; }
        
        [XmlAttribute("ExtCode")]
        public string ExtCode { get; set; }
        
        [XmlAttribute("FutureTaxDishType")]
        public int FutureTaxDishType { get; set; }
        
        [XmlAttribute("GuestsDishRating")]
        public int GuestsDishRating { get; set; }
        
        [XmlAttribute("HighLevelGroup1")]
        public int HighLevelGroup1 { get; set; }
        
        [XmlAttribute("HighLevelGroup2")]
        public int HighLevelGroup2 { get; set; }
        
        [XmlAttribute("HighLevelGroup3")]
        public int HighLevelGroup3 { get; set; }
        
        [XmlAttribute("HighLevelGroup4")]
        public int HighLevelGroup4 { get; set; }
        
        [XmlAttribute("IgnoredTarifTime")]
        public int IgnoredTarifTime { get; set; }
        
        [XmlAttribute("Instruct")]
        public string Instruct { get; set; }
        
        [XmlAttribute("Kurs")]
        public int Kurs { get; set; }
        
        [XmlAttribute("LargeImagePath")]
        public string LargeImagePath { get; set; }
        
        [XmlAttribute("MaximumTarifTime")]
        public int MaximumTarifTime { get; set; }
        
        [XmlAttribute("MaxTarifAmount")]
        public int MaxTarifAmount { get; set; }
        
        [XmlAttribute("MinimumTarifTime")]
        public int MinimumTarifTime { get; set; }
        
        [XmlAttribute("MinRestQnt")]
        public int MinRestQuantity { get; set; }
        
        [XmlAttribute("MinTarifAmount")]
        public int MinTarifAmount { get; set; }
        
        [XmlAttribute("MInterface")]
        public int MInterface { get; set; }
        
        [XmlAttribute("ModiWeight")]
        public int ModiWeight { get; set; }
        
        [XmlAttribute("MoneyRoundRule")]
        public string MoneyRoundRule { get; set; }
        
        [XmlAttribute("OpenPrice")]
        public bool IsOpenPrice { get; set; }
        
        [XmlAttribute("PortionName")]
        public string PortionName { get; set; }
        
        [XmlAttribute("PortionWeight")]
        public int PortionWeight { get; set; }
        
        [XmlAttribute("PriceMode")]
        public string PriceMode { get; set; }
        
        [XmlAttribute("QntDecDigits")]
        public int QntDecDigits { get; set; }
        
        [XmlAttribute("RateType")]
        public string RateType { get; set; }
        
        /// <summary>
        /// Read as a 64-bit value, so this attribute accepts numbers beyond the Int32 range that
        /// the int-typed attributes would reject.
        /// </summary>
        [XmlAttribute("RightLvl")]
        public long RightLevel { get; set; }
        
        [XmlAttribute("RoundTime")]
        public int RoundTime { get; set; }
        
        [XmlAttribute("SaleObjectType")]
        public string SaleObjectType { get; set; }
        
        /// <summary>
        /// The three SalesTerms_ attributes keep their underscore only in the XML names. The flag
        /// stays as text, while the start and stop values are parsed as 64-bit numbers.
        /// </summary>
        [XmlAttribute("SalesTerms_Flag")]
        public string SalesTermsFlag { get; set; }
        
        [XmlAttribute("SalesTerms_StartSale")]
        public long SalesTermsStartSale { get; set; }
        
        [XmlAttribute("SalesTerms_StopSale")]
        public long SalesTermsStopSale { get; set; }
        
        [XmlAttribute("ShortName")]
        public string ShortName { get; set; }
        
        [XmlAttribute("TaraWeight")]
        public int TaraWeight { get; set; }
        
        [XmlAttribute("TariffRoundRule")]
        public string TariffRoundRule { get; set; }
        
        [XmlAttribute("TaxDishType")]
        public int TaxDishType { get; set; }
        
        [XmlAttribute("UseConfirmQnt")]
        public bool IsUseConfirmQuantity { get; set; }
        
        [XmlAttribute("UseRestControl")]
        public bool IsUseRestControl { get; set; }
        
        [XmlAttribute("UseStartSale")]
        public bool IsUseStartSale { get; set; }
        
        [XmlAttribute("UseStopSale")]
        public bool IsUseStopSale { get; set; }
        
        public Rk7ReferenceItemMenuItem()
        {
            // Creating the list here means an item read without a RecommendedItems element reports
            // Count 0 instead of null. Writing that item back emits an empty <RecommendedItems/>
            // element.
            RecommendedItems = new List<Rk7ReferenceItemMenuItem>();
        }
    }
}
