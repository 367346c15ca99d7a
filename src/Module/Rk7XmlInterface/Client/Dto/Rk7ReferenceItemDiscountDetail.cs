using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Детали скидок
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemDiscountDetail", Namespace = "")]
	public class Rk7ReferenceItemDiscountDetail : Rk7ReferenceItemHierarchyBaseNonVisual
	{
	}
}
