using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Детали схем оборудования
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemMaketSchemeDetail", Namespace = "")]
	public class Rk7ReferenceItemMaketSchemeDetail : Rk7ReferenceItemHierarchyBaseNonVisual
	{
	}
}
