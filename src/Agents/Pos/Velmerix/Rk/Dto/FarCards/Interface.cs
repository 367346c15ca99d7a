/*
 * Describes one card interface entry with a string type, three int identifiers and a list of card
 * holders. Instances sit in ExtInfo.Interfaces and hold Holder items.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "interface", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class Interface
	{
		[JsonProperty(PropertyName = "type", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "type")]
		public string Type { get; set; }

		[JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "id")]
		public int Id { get; set; }

		[JsonProperty(PropertyName = "mode", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "mode")]
		public int Mode { get; set; }

		/// <summary>
		/// FcInterface maps to the same interface attribute name that Discount uses for its own int
		/// field.
		/// </summary>
		[JsonProperty(PropertyName = "interface", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "interface")]
		public int FcInterface { get; set; }

		[JsonProperty(PropertyName = "HOLDERS", Required = Required.Default)]
		[XmlArray(ElementName = "HOLDERS")]
		[XmlArrayItem(ElementName = "ITEM")]
		public List<Holder> Holders { get; set; }

        /// <summary>
        /// Holders starts empty so holders can be added directly; an empty list still writes an
        /// empty HOLDERS element.
        /// </summary>
        public Interface()
        {
			Holders = new List<Holder>();
		}
    }
}
