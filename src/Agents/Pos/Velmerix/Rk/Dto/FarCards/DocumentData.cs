/*
 * Holds printable document content: a QR code string, an EAN-13 string and fifteen numbered text
 * slots, TEXT00 to TEXT14, each written as its own child element rather than as an attribute.
 * Every member is optional in JSON, and the constructor sets all seventeen to empty strings so
 * that none starts out null.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "documentData", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class DocumentData
	{
		/// <summary>
		/// QrCode and Ean13 are stored as text only; nothing here checks the EAN-13 length or check
		/// digit.
		/// </summary>
		[JsonProperty(PropertyName = "QRCODE", Required = Required.Default)]
		[XmlElement(ElementName = "QRCODE")]
		public string QrCode { get; set; }

		[JsonProperty(PropertyName = "EAN13", Required = Required.Default)]
		[XmlElement(ElementName = "EAN13")]
		public string Ean13 { get; set; }

		/// <summary>
		/// The numbered slots carry no meaning of their own here; callers decide which slot holds
		/// which text.
		/// </summary>
		[JsonProperty(PropertyName = "TEXT00", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT00")]
		public string Text00 { get; set; }

        [JsonProperty(PropertyName = "TEXT01", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT01")]
		public string Text01 { get; set; }

		[JsonProperty(PropertyName = "TEXT02", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT02")]
		public string Text02 { get; set; }

		[JsonProperty(PropertyName = "TEXT03", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT03")]
		public string Text03 { get; set; }

		[JsonProperty(PropertyName = "TEXT04", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT04")]
		public string Text04 { get; set; }

		[JsonProperty(PropertyName = "TEXT05", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT05")]
		public string Text05 { get; set; }

		[JsonProperty(PropertyName = "TEXT06", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT06")]
		public string Text06 { get; set; }

		[JsonProperty(PropertyName = "TEXT07", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT07")]
		public string Text07 { get; set; }

		[JsonProperty(PropertyName = "TEXT08", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT08")]
		public string Text08 { get; set; }

		[JsonProperty(PropertyName = "TEXT09", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT09")]
		public string Text09 { get; set; }

		[JsonProperty(PropertyName = "TEXT10", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT10")]
		public string Text10 { get; set; }

		[JsonProperty(PropertyName = "TEXT11", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT11")]
		public string Text11 { get; set; }

		[JsonProperty(PropertyName = "TEXT12", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT12")]
		public string Text12 { get; set; }

		[JsonProperty(PropertyName = "TEXT13", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT13")]
		public string Text13 { get; set; }

		/// <summary>
		/// Adding a TEXT15 slot needs a new property plus a matching assignment in the constructor,
		/// or the slot will start null and be left out of the XML.
		/// </summary>
		[JsonProperty(PropertyName = "TEXT14", Required = Required.Default)]
		[XmlElement(ElementName = "TEXT14")]
		public string Text14 { get; set; }

		/// <summary>
		/// XmlSerializer omits a null string element but writes an empty one, so these assignments
		/// make every element appear in the XML, and JSON gets empty strings instead of null. A
		/// JSON null still overwrites an entry, since Required.Default accepts it.
		/// </summary>
		public DocumentData()
		{
			QrCode = string.Empty;
			Ean13 = string.Empty;
			Text00 = string.Empty;
			Text01 = string.Empty;
			Text02 = string.Empty;
			Text03 = string.Empty;
			Text04 = string.Empty;
			Text05 = string.Empty;
			Text06 = string.Empty;
			Text07 = string.Empty;
			Text08 = string.Empty;
			Text09 = string.Empty;
			Text10 = string.Empty;
			Text11 = string.Empty;
			Text12 = string.Empty;
			Text13 = string.Empty;
			Text14 = string.Empty;
		}
	}
}
