/*
 * Discount types reference. It shares the RK7Reference root with the other reference classes, so
 * the type the caller deserializes into decides that TDiscountType children under RIChildItems go
 * into Hierarchy.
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
	public class Rk7ReferenceInfoDiscountType : Rk7ReferenceInfoHierarchyGeneric<Rk7ReferenceItemDiscountType>
	{
		public Rk7ReferenceInfoDiscountType ()
		{
			// Empty list when the XML has no discount types.
			Hierarchy = new List<Rk7ReferenceItemDiscountType>();
		}
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TDiscountType")]
		public List<Rk7ReferenceItemDiscountType> Hierarchy {get;set;}
	}
}
