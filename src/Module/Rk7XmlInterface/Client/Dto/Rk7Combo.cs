/*
 * Combo dish line that adds the kdsstate, amount and new attributes to the Component list it
 * inherits from Rk7ComboItem.
 */
using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [System.ServiceModel.XmlSerializerFormat]
    [XmlRoot("Rk7Combo", Namespace = "")]
    public class Rk7Combo : Rk7ComboItem
    {
        public Rk7Combo()
        {
            // The base constructors run first, so State is already Opened here. KdsState is then
            // set to None, which is also the value for any element that lacks kdsstate.
            KdsState = Rk7KdsStateTypeEnum.None;
        }

        [XmlAttribute("kdsstate")]
        public Rk7KdsStateTypeEnum KdsState { get; set; }

        [XmlAttribute("amount")]
        public int Amount { get; set; }

        [XmlAttribute("new")]
        public bool IsNew { get; set; }
    }
}
