/*
 * Part of a combo that carries its own list of ComboModi elements, along with the modifier,
 * discount, void and consum lists and the price it inherits from Rk7DishAncestor.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ComboComponent", Namespace = "")]
    public class Rk7ComboComponent : Rk7DishAncestor
    {
        public Rk7ComboComponent()
        {
            ComboModificators = new List<Rk7RefItemBase>();
            // Because IsDefault starts true, a component read without an isDefault attribute
            // counts as a default component.
            IsDefault = true;
        }

        /// <summary>
        /// There is no wrapper element: each entry is written as a sibling ComboModi element, and
        /// an empty list writes nothing.
        /// </summary>
        [XmlElement("ComboModi")]
        public List<Rk7RefItemBase> ComboModificators { get; set; }

        [XmlAttribute("isDefault")]
        public bool IsDefault { get; set; }
    }
}
