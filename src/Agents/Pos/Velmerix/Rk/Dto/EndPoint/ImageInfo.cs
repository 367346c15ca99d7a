/*
 * Carries a single file name, mapped to XML by XmlSerializer and to JSON by Json.NET through its
 * attributes.
 */
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;
using System;

namespace Agents.Pos.Velmerix.Rk.Dto.EndPoint
{
	/// <summary>
	/// The root element is lowercase imageInfo with no namespace, so XML with any other root name
	/// fails to deserialize.
	/// </summary>
	[XmlRoot(ElementName = "imageInfo", Namespace = "")]
	[XmlSerializerFormat]
	[JsonObject(MemberSerialization.OptIn)]
	[Serializable]
	public class ImageInfo
	{
		/// <summary>
		/// With Required.Default, JSON may omit FileName or send null, and FileName then stays
		/// null.
		/// </summary>
		[XmlElement(ElementName = "FileName")]
		[JsonProperty("FileName", Required = Required.Default)]
		public string FileName
		{ get; set; }
	}
}
