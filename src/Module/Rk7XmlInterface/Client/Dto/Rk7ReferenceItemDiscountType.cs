using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Типы скидок
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemDiscountType", Namespace = "")]
	public class Rk7ReferenceItemDiscountType : Rk7ReferenceItemHierarchyBaseNonVisual
	{
	}
}
