/*
 * Summary of one reference as XML attributes: its name, item count and data version. Attributes
 * missing from the XML leave the integers at 0.
 */
using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7Reference", Namespace = "")]
	public class Rk7Reference
	{
		[XmlAttribute (AttributeName="RefName")]
		public string RefName { get; set; }
		
		[XmlAttribute (AttributeName="Count")]
		public Int32 Count { get; set; }
		
		[XmlAttribute (AttributeName="DataVersion")]
		public Int32 DataVersion { get; set; }
	}
}
