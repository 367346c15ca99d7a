/*
 * Wraps configuration entries as <Items><Item>...</Item></Items>. Cash groups and cash stations
 * use this type for their ConfigList element.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemCashGroupConfigList", Namespace = "")]
	public class Rk7ReferenceItemCashConfigList
	{
		public Rk7ReferenceItemCashConfigList ()
		{
			// Empty list when no Items wrapper is present.
			Items = new List<Rk7ReferenceItemCashConfig>();
		}
		
		[XmlArray(ElementName="Items")]
		[XmlArrayItem(ElementName="Item")]
		public List<Rk7ReferenceItemCashConfig> Items { get; set; }
	}
}
