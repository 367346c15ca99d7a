/*
 * Modifier line with a price, a count, an open name and a default flag; Rk7DishAncestor holds
 * these as Modi elements.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ModificatorItem", Namespace = "")]
    public class Rk7ModificatorItem : Rk7CheckItem
    {
        public Rk7ModificatorItem()
        {
            // IsDefault starts true, as it does in Rk7ComboComponent, so an element without
            // isDefault reads as a default modifier. State is already Opened from the base
            // constructor.
            IsDefault = true;
        }

        [XmlAttribute("price")]
        public int Price { get; set; }

        [XmlAttribute("count")]
        public int Count { get; set; }

        [XmlAttribute("openName")]
        public string OpenName { get; set; }

        [XmlAttribute("isDefault")]
        public bool IsDefault { get; set; }
    }
}
