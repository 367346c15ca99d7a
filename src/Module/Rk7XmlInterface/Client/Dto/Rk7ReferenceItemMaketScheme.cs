using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Схемы оборудования
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemMaketScheme", Namespace = "")]
	public class Rk7ReferenceItemMaketScheme : Rk7ReferenceItemHierarchyBaseNonVisual
	{
	}
}
