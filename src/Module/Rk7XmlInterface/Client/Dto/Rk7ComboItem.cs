/*
 * Base for Rk7Combo that adds a list of Component child elements, each mapped to Rk7ComboComponent
 * and written without a wrapper element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7ComboItem", Namespace = "")]
    public class Rk7ComboItem : Rk7DishItem
    {
        public Rk7ComboItem()
        {
            // The list is created up front, so reading code never sees null and XmlSerializer adds
            // each parsed Component to this existing list.
            Components = new List<Rk7ComboComponent>();
        }

        [XmlElement("Component")]
        public List<Rk7ComboComponent> Components { get; set; }
    }
}
