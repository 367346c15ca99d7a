/*
 * Extra cheque information: an optional reservation attribute and a wrapped list of card
 * interfaces, written as INTERFACES with INTERFACE items.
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
	[XmlRoot(ElementName = "extInfo", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class ExtInfo
	{
		[JsonProperty(PropertyName = "reservation", Required = Required.Default)]
		[XmlAttribute(AttributeName = "reservation")]
		public string Reservation { get; set; }

		[JsonProperty(PropertyName = "INTERFACES", Required = Required.DisallowNull)]
		[XmlArray(ElementName = "INTERFACES")]
		[XmlArrayItem(ElementName = "INTERFACE")]
		public List<Interface> Interfaces { get; set; }

        /// <summary>
        /// The list starts empty, so it is never null after construction, and that agrees with
        /// DisallowNull on the JSON side.
        /// </summary>
        public ExtInfo()
        {
			Interfaces = new List<Interface>();
		}
    }
}
