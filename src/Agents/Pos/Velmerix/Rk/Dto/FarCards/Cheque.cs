/*
 * Top-level cheque message. Station, restaurant and shift metadata go out as attributes of a root
 * element named Cheque, while the EXTINFO and CHECKDATA child elements carry the interface list
 * and the order body. Both children start null, so XmlSerializer leaves them out until a caller
 * assigns them. JSON carries only the members marked with JsonProperty.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "Cheque", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class Cheque
	{
		[JsonProperty(PropertyName = "stationcode", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "stationcode")]
		public string StationCode { get; set; }

		[JsonProperty(PropertyName = "restaurantcode", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "restaurantcode")]
		public string RestaurantCode { get; set; }

		[JsonProperty(PropertyName = "cashservername", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "cashservername")]
		public string CashServerName { get; set; }

		/// <summary>
		/// XmlSerializer writes DateTime attributes in xs:dateTime form; an unset value is
		/// DateTime.MinValue, not absent.
		/// </summary>
		[JsonProperty(PropertyName = "generateddatetime", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "generateddatetime")]
		public DateTime GeneratedDateTime { get; set; }

		/// <summary>
		/// ChMode and Locale are plain ints with no range check here; a missing JSON key leaves
		/// them at zero.
		/// </summary>
		[JsonProperty(PropertyName = "chmode", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "chmode")]
		public int ChMode { get; set; }

		[JsonProperty(PropertyName = "locale", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "locale")]
		public int Locale { get; set; }

		[JsonProperty(PropertyName = "shiftdate", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "shiftdate")]
		public DateTime ShiftDate { get; set; }

		[JsonProperty(PropertyName = "shiftnum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "shiftnum")]
		public int ShiftNumber { get; set; }

		/// <summary>
		/// The three protocol and client strings are optional in JSON, and when they are null they
		/// are omitted from the XML.
		/// </summary>
		[JsonProperty(PropertyName = "protocolversion", Required = Required.Default)]
		[XmlAttribute(AttributeName = "protocolversion")]
		public string ProtocolVersion { get; set; }

		[JsonProperty(PropertyName = "clientapp", Required = Required.Default)]
		[XmlAttribute(AttributeName = "clientapp")]
		public string ClientApplication { get; set; }

		[JsonProperty(PropertyName = "clientversion", Required = Required.Default)]
		[XmlAttribute(AttributeName = "clientversion")]
		public string ClientVersion { get; set; }

		[JsonProperty(PropertyName = "EXTINFO", Required = Required.Default)]
		[XmlElement(ElementName = "EXTINFO")]
		public ExtInfo ExtInfo { get; set; }

		[JsonProperty(PropertyName = "CHECKDATA", Required = Required.Default)]
		[XmlElement(ElementName = "CHECKDATA")]
		public ChequeData ChequeData { get; set; }
	}
}
