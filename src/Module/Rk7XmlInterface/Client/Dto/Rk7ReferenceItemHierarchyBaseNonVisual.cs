using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	/// <summary>
	/// Элемент иерархического справочника без атрибутов VisualType_*
	/// </summary>
	[Serializable]
	[XmlSerializerFormat]
	public class Rk7ReferenceItemHierarchyBaseNonVisual : Rk7ReferenceItemBase
	{
		[XmlAttribute (AttributeName="Name")]
		public string RemoteName { get; set; }
	}
}
