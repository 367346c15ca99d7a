/*
 * Classificator groups reference mapped from an RK7Reference element. RIChildItems children named
 * TClassificatorGroup fill Hierarchy, which is separate from the inherited Items list; that list
 * reads from an <Items> wrapper instead.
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
	public class Rk7ReferenceInfoClassificatorGroups : Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemClassificatorGroup>
	{
		public Rk7ReferenceInfoClassificatorGroups ()
		{
			// Ensures Hierarchy is never null after construction, even for an empty reference.
			Hierarchy = new List<Rk7ReferenceItemClassificatorGroup>();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TClassificatorGroup")]
		public List<Rk7ReferenceItemClassificatorGroup> Hierarchy {get;set;}
	}
}
