/*
 * Carries three integer flags telling the receiver how to change an order's payments and
 * discounts. TRResponse always creates one, so the element is present unless it is replaced by
 * null.
 */
using System;
using System.ServiceModel;
using Newtonsoft.Json;
using System.Xml.Serialization;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "ModifyOrder", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class ModifyOrder
    {   
        /// <summary>
        /// These are ints, not bools, so XML writes them as numbers and not as true or false.
        /// </summary>
        [XmlAttribute(AttributeName = "ClearMCRPayments")] [JsonProperty(PropertyName = "ClearMCRPayments", Required = Required.DisallowNull)]
        public int ClearMCRPayments { get; set; }

        [XmlAttribute(AttributeName = "DeleteInterfacePayments")]
        [JsonProperty(PropertyName = "DeleteInterfacePayments", Required = Required.DisallowNull)]
        public int DeleteInterfacePayments { get; set; }

        [XmlAttribute(AttributeName = "DeleteInterfaceDiscount")]
        [JsonProperty(PropertyName = "DeleteInterfaceDiscount", Required = Required.DisallowNull)]
        public int DeleteInterfaceDiscount { get; set; }

        /// <summary>
        /// Zero is also the int default, so these assignments only make the starting state
        /// explicit.
        /// </summary>
        public ModifyOrder()
        {
            ClearMCRPayments = 0;
            DeleteInterfacePayments = 0;
            DeleteInterfaceDiscount = 0;
        }
    }
}
