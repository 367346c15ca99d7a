/*
 * Plain dish line that adds the amount, kdsstate and new attributes to the quantity, seat and
 * nested lists of Rk7DishItem.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7Dish", Namespace = "")]
    public class Rk7Dish : Rk7DishItem
    {
        public Rk7Dish()
        {
            // KdsState starts at None for new objects and for elements that lack kdsstate, the
            // same default Rk7Combo uses.
            KdsState = Rk7KdsStateTypeEnum.None;
        }
        
        [XmlAttribute("amount")]
        public int Amount { get; set; }

        [XmlAttribute("kdsstate")]
        public Rk7KdsStateTypeEnum KdsState { get; set; }

        [XmlAttribute("new")]
        public bool IsNew { get; set; }
    }
}
