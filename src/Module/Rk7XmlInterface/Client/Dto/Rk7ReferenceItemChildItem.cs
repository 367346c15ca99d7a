/*
 * Reference to one child item as two integer attributes: its ident and an IsTerminal value that is
 * read as a number, not a boolean.
 */
using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot (ElementName="Rk7ReferenceItemChildItem", Namespace = "")]
	public class Rk7ReferenceItemChildItem
	{
		/// <summary>
		/// ChildItent is bound to the ChildIdent attribute.
		/// </summary>
		[XmlAttribute (AttributeName="ChildIdent")]
		public int ChildItent { get; set; }
		
		[XmlAttribute (AttributeName="IsTerminal")]
		public int IsTerminal { get; set; }
	}
}
