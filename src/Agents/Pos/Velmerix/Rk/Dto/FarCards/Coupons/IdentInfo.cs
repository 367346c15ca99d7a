/*
 * Bundles optional coupon identification parts, each mapped to its own child element: override and
 * parent identifiers, manual and automatic item content, and an order modification.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;


    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "ident_info", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class IdentInfo
    {
        /// <summary>
        /// Nulls three of the five references. OverrideInfo and ModifyOrder are null by default
        /// anyway, so every part starts absent and XmlSerializer writes only the ones that are set.
        /// </summary>
        public IdentInfo()
        {
            this.ParentIdent = null;
            this.ItemContent = null;
            this.ItemAutoContent = null;
        }


        /// <summary>
        /// The wire name is spelled overide_info in both formats; the property name OverrideInfo
        /// does not affect serialization.
        /// </summary>
        [JsonProperty(PropertyName = "overide_info", Required = Required.Default)]
        [XmlElement(ElementName = "overide_info")]
        public IdentItem OverrideInfo { get; set; }


        [JsonProperty(PropertyName = "parent_ident", Required = Required.Default)]
        [XmlElement(ElementName = "parent_ident")]
        public IdentItem ParentIdent { get; set; }

        [JsonProperty(PropertyName = "item_content", Required = Required.Default)]
        [XmlElement(ElementName = "item_content")]
        public ItemContent ItemContent { get; set; }

        [JsonProperty(PropertyName = "item_auto_content", Required = Required.Default)]
        [XmlElement(ElementName = "item_auto_content")]
        public ItemAutoContent ItemAutoContent { get; set; }

        [JsonProperty(PropertyName = "MODIFYORDER", Required = Required.Default)]
        [XmlElement(ElementName = "MODIFYORDER")]
        public ModifyOrder ModifyOrder { get; set; }
    }
}
