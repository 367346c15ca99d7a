using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Скидки
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemDiscount", Namespace = "")]
	public class Rk7ReferenceItemDiscount : Rk7ReferenceItemHierarchyBase
	{
	}
}
