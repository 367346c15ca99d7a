/*
 * Maket scheme reference read from an RK7Reference element. TMaketScheme children under
 * RIChildItems are collected into Hierarchy, alongside the inherited reference attributes and
 * LeafCollectionCount.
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
	public class Rk7ReferenceInfoMaketScheme : Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemMaketScheme>
	{
		public Rk7ReferenceInfoMaketScheme ()
		{
			// Non-null list even when no schemes are present.
			Hierarchy = new List<Rk7ReferenceItemMaketScheme>();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TMaketScheme")]
		public List<Rk7ReferenceItemMaketScheme> Hierarchy {get;set;}
	}
}
