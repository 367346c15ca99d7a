/*
 * One category list item: its attributes plus the menu items under it, read from TRK7MenuItem
 * children of RIChildItems. Its parent is given as the integer Parent attribute.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemCategListItem", Namespace = "")]
	public class Rk7ReferenceItemCategListItem : Rk7ReferenceItemHierarchyBaseNonVisual
	{
		public Rk7ReferenceItemCategListItem()
		{
			// Empty list when the category has no menu items.
			RiChildItems = new List<Rk7ReferenceItemMenuItem> ();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TRK7MenuItem")]
		public List<Rk7ReferenceItemMenuItem> RiChildItems {get;set;}
		
		[XmlAttribute (AttributeName="AddToOrder")]
		public bool IsAddToOrder { get; set; }

		[XmlAttribute (AttributeName="CategKind")]
		public int CategKind { get; set; }

		[XmlAttribute (AttributeName="Comment")]
		public string Comment { get; set; }

		/// <summary>
		/// EditRight and RightLevel are 64-bit, so values beyond the range of long make
		/// deserialization throw.
		/// </summary>
		[XmlAttribute (AttributeName="EditRight")]
		public long EditRight { get; set; }

		[XmlAttribute (AttributeName="ExtCode")]
		public string ExtCode { get; set; }

		[XmlAttribute (AttributeName="Parent")]
		public int Parent { get; set; }

		[XmlAttribute (AttributeName="RightLvl")]
		public long RightLevel { get; set; }
	}
}
