/*
 * Carries only a card code, as a single optional attribute; inside Interface.Holders each Holder
 * is written as an ITEM element.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "holder", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class Holder
	{
		[JsonProperty(PropertyName = "cardcode", Required = Required.Default)]
		[XmlAttribute(AttributeName = "cardcode")]
		public string CardCode { get; set; }
	}
}
