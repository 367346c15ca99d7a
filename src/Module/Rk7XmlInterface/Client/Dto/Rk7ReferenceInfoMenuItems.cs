/*
 * Menu item reference: TRK7MenuItem elements under RIChildItems of an RK7Reference root fill
 * Hierarchy. The reference-level attributes come from the base classes.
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
	public class Rk7ReferenceInfoMenuItems : Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemMenuItem>
	{
		public Rk7ReferenceInfoMenuItems()
		{
			// Guarantees an empty Hierarchy rather than null.
			Hierarchy = new List<Rk7ReferenceItemMenuItem>();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TRK7MenuItem")]
		public List<Rk7ReferenceItemMenuItem> Hierarchy {get;set;}
	}
}
