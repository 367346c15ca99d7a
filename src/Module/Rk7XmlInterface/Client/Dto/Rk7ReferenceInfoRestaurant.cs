/*
 * Restaurant reference mapped from an RK7Reference element. Each TRK7Restaurant under RIChildItems
 * becomes an entry in Hierarchy, next to the inherited attributes and the separate Items list.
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
	public class Rk7ReferenceInfoRestaurant : Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemRestaurant>
	{
		public Rk7ReferenceInfoRestaurant ()
		{
			// Empty list when the XML lists no restaurants.
			Hierarchy = new List<Rk7ReferenceItemRestaurant>();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TRK7Restaurant")]
		public List<Rk7ReferenceItemRestaurant> Hierarchy {get;set;}
	}
}
