/*
 * Category list reference read from an RK7Reference element. Each TCategListItem under
 * RIChildItems becomes one Hierarchy entry, and the base class supplies the reference attributes
 * and its own Items list.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="RK7Reference", Namespace = "")]
	public class Rk7ReferenceInfoCategList: Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemCategListItem>
	{
		public Rk7ReferenceInfoCategList()
		{
			// Empty rather than null when the XML has no RIChildItems.
			Hierarchy = new List<Rk7ReferenceItemCategListItem>();
		}
			
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TCategListItem")]
		public List<Rk7ReferenceItemCategListItem> Hierarchy {get;set;}
	}
}
