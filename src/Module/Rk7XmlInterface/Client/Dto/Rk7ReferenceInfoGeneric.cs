/*
 * Generic reference container for XmlSerializer: a wrapped list of TItem entries plus attributes
 * describing the reference, such as its data version, remote class and name, ident range and right
 * values. Subclasses reuse these attributes and add their own child lists.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot (ElementName="Rk7ReferenceInfoGeneric", Namespace = "")]
	public class Rk7ReferenceInfoGeneric<TItem>
	{
		public Rk7ReferenceInfoGeneric ()
		{
			// Items starts empty, so a reference without an <Items> wrapper yields an empty list,
			// not null.
			Items = new List<TItem>();
		}
		
		/// <summary>
		/// Items appear as &lt;Items&gt;&lt;Item&gt;...&lt;/Item&gt;&lt;/Items&gt;, and each Item
		/// is read as TItem.
		/// </summary>
		[XmlArray(ElementName = "Items")]
		[XmlArrayItem(ElementName="Item")]
		public List<TItem> Items {get;set;}
		
		[XmlAttribute (AttributeName="DataVersion")]
		public int DataVersion { get; set; }

		[XmlAttribute (AttributeName="ClassName")]
		public string RemoteClassName { get; set; }

		[XmlAttribute (AttributeName="Name")]
		public string RemoteName { get; set; }

		[XmlAttribute (AttributeName="MinIdent")]
		public int MinIdent { get; set; }

		[XmlAttribute (AttributeName="MaxIdent")]
		public int MaxIdent { get; set; }

		/// <summary>
		/// The four right attributes are 64-bit. Non-numeric text or a value outside the range of
		/// long makes deserialization throw.
		/// </summary>
		[XmlAttribute (AttributeName="ViewRight")]
		public long ViewRight { get; set; }
		
		[XmlAttribute (AttributeName="UpdateRight")]
		public long UpdateRight { get; set; }
		
		[XmlAttribute (AttributeName="ChildRight")]
		public long ChildRight { get; set; }
		
		[XmlAttribute (AttributeName="DeleteRight")]
		public long DeleteRight { get; set; }
		
		[XmlAttribute (AttributeName="XMLExport")]
		public bool IsXmlExport { get; set; }
		
		[XmlAttribute (AttributeName="XMLMask")]
		public string XmlMask { get; set; }
	}
}
