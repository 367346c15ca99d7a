/*
 * Describes one category line of a cheque, with id, code, name and two decimal sums, each carried
 * as an XML attribute and as an opt-in JSON property.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;


namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "category", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class Category
	{
		/// <summary>
		/// DisallowNull lets the JSON key be absent but rejects an explicit null; of the five
		/// members, only Name accepts null.
		/// </summary>
		[JsonProperty(PropertyName = "id", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "id")]
		public string Id { get; set; }

		[JsonProperty(PropertyName = "code", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "code")]
		public string Code { get; set; }

		/// <summary>
		/// Both sums are non-nullable decimals, so a missing JSON key leaves them at zero rather
		/// than null.
		/// </summary>
		[JsonProperty(PropertyName = "sum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "sum")]
		public decimal Amount { get; set; }

		[JsonProperty(PropertyName = "discsum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "discsum")]
		public decimal DiscountAmount { get; set; }

		[JsonProperty(PropertyName = "name", Required = Required.Default)]
		[XmlAttribute(AttributeName = "name")]
		public string Name { get; set; }
	}
}
