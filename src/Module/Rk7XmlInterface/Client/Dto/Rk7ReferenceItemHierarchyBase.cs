using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Элемент иерархического справочника, отображаемый на кассе (с атрибутами VisualType_*)
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	public class Rk7ReferenceItemHierarchyBase : Rk7ReferenceItemHierarchyBaseNonVisual
	{
	}
}
