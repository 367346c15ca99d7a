/*
 * The cash group reference, read from an RK7Reference element. Its RIChildItems children named
 * TCashGroup become Hierarchy, and XmlSerializer skips other child names under RIChildItems.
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
	public class Rk7ReferenceInfoCashGroup : Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemCashGroup>
	{
		public Rk7ReferenceInfoCashGroup ()
		{
			// Keeps Hierarchy non-null when RIChildItems is absent.
			Hierarchy = new List<Rk7ReferenceItemCashGroup>();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TCashGroup")]
		public List<Rk7ReferenceItemCashGroup> Hierarchy {get;set;}
	}
}
