/*
 * Maps a price entry for XmlSerializer, keeping Value and ObjectID as text so that no number
 * parsing or rounding of the amount happens while reading.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    [Serializable]
    [XmlSerializerFormat]
    [XmlRoot(ElementName = "Rk7ReferenceItemPrice", Namespace = "")]
    public class Rk7ReferenceItemPrice : Rk7ReferenceItemBase
    {
        [XmlAttribute("Modifiers")]
        public string Modifiers { get; set; }

        [XmlAttribute("ObjectID")]
        public string ObjectId { get; set; }
        
        [XmlAttribute("PriceType")]
        public int PriceType { get; set; }

        /// <summary>
        /// The Species text must match a member of Rk7PriceSpeciesEnum as the serializer names it;
        /// unknown text makes deserialization throw.
        /// </summary>
        [XmlAttribute("Species")]
        public Rk7PriceSpeciesEnum Species { get; set; }

        [XmlAttribute("Value")]
        public string Value { get; set; }
    }
}
