using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Алгоритмы кешбэка
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemMcrAlgorithm", Namespace = "")]
	public class Rk7ReferenceItemMcrAlgorithm : Rk7ReferenceItemHierarchyBaseNonVisual
	{
	}
}
