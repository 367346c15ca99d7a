/*
 * Common identity attributes of a reference item: a GUID string, Ident, ItemIdent and SourceIdent.
 * It carries no XmlRoot of its own, and missing integer attributes stay 0.
 */
using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	public class Rk7ReferenceItemBase
	{
		[XmlAttribute (AttributeName="GUIDString")]
		public string GuidString { get; set; }

		[XmlAttribute (AttributeName="Ident")]
		public int Ident { get; set; }

		[XmlAttribute (AttributeName="ItemIdent")]
		public int ItemIdent { get; set; }

		[XmlAttribute (AttributeName="SourceIdent")]
		public int SourceIdent { get; set; }

	}
}
