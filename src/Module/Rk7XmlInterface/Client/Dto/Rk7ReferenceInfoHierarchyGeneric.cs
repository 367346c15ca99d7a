/*
 * Adds a LeafCollectionCount attribute to the generic reference container. The typed reference
 * classes derive from it and declare their own RIChildItems lists.
 */
using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot (ElementName="Rk7ReferenceInfoHierarchyGeneric", Namespace = "")]
	public class Rk7ReferenceInfoHierarchyGeneric<TItem> : Rk7ReferenceInfoGeneric<TItem>
	{
		[XmlAttribute (AttributeName="LeafCollectionCount")]
		public int LeafCollectionCount { get; set; }
	}
}
