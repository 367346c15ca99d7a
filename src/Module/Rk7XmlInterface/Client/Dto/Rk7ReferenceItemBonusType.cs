/*
 * Bonus type reference item: the inherited item attributes plus an IgnoreDiscounted flag and an
 * integer TransactionCode, both read from attributes of the same element.
 */
using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemBonusType", Namespace = "")]
	public class Rk7ReferenceItemBonusType : Rk7ReferenceItemHierarchyBaseNonVisual
	{
		[XmlAttribute (AttributeName="IgnoreDiscounted")]
		public bool IsIgnoreDiscounted { get; set; }
		
		[XmlAttribute (AttributeName="TransactionCode")]
		public int TransactionCode { get; set; }
	}
}
