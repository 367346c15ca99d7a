/*
 * Request parameters for the extended card-info call: the card number, restaurant and unit number
 * are required, while a Cheque object is optional.
 */
namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
    using System;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using Newtonsoft.Json;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "GetCardInfoExParam", Namespace = "")]
    [JsonObject(MemberSerialization.OptIn)]
    public class GetCardInfoExParam
    {
        /// <summary>
        /// Cheque comes from the FarCards namespace. With Required.Default it may be missing or
        /// null in JSON, and a null value is omitted from the XML.
        /// </summary>
        [JsonProperty(PropertyName = "Cheque", Required = Required.Default)]
        [XmlElement(ElementName = "Cheque")]
        public Cheque Cheque { get; set; }

        [JsonProperty(PropertyName = "Card", Required = Required.Always)]
        [XmlElement(ElementName = "Card")]
        public long Card { get; set; }

        [JsonProperty(PropertyName = "Restaurant", Required = Required.Always)]
        [XmlElement(ElementName = "Restaurant")]
        public uint Restaurant { get; set; }

        /// <summary>
        /// The property UnitNumber is sent as UnitNo in both formats.
        /// </summary>
        [JsonProperty(PropertyName = "UnitNo", Required = Required.Always)]
        [XmlElement(ElementName = "UnitNo")]
        public uint UnitNumber { get; set; }
    }
}
