/*
 * Describes one discount applied to a cheque: identifiers, a decimal sum, an optional card code
 * and an optional account, all as XML attributes and opt-in JSON properties.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "discount", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class Discount
	{
		[JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "code")]
		public string Code { get; set; }

		[JsonProperty(PropertyName = "sum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "sum")]
		public decimal Amount { get; set; }

		[JsonProperty(PropertyName = "name", Required = Required.Default)]
		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }

		/// <summary>
		/// CardCode may be null; XmlSerializer then drops the attribute entirely rather than
		/// writing an empty one.
		/// </summary>
		[JsonProperty(PropertyName = "cardcode", Required = Required.Default)]
		[XmlAttribute(AttributeName = "cardcode")]
		public string CardCode { get; set; }

		/// <summary>
		/// An int named Interface, unrelated to the Interface class in this namespace; a missing
		/// JSON key leaves it at zero.
		/// </summary>
		[JsonProperty(PropertyName = "interface", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "interface")]
		public int Interface { get; set; }

		/// <summary>
		/// Uni must be non-null when present in JSON, whereas ObjectUni below is optional.
		/// </summary>
		[JsonProperty(PropertyName = "uni", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "uni")]
		public string Uni { get; set; }

		[JsonProperty(PropertyName = "objectuni", Required = Required.Default)]
		[XmlAttribute(AttributeName = "objectuni")]
		public string ObjectUni { get; set; }

		[JsonProperty(PropertyName = "account", Required = Required.Default)]
		[XmlAttribute(AttributeName = "account")]
		public string Account { get; set; }
	}
}
