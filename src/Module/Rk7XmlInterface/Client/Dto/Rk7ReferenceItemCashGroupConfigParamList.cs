/*
 * Parameter list of a configuration entry, serialized as <Items><Item>...</Item></Items>, with
 * each Item read as a parameter item.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemCashGroupConfigParamList", Namespace = "")]
	public class Rk7ReferenceItemCashGroupConfigParamList
	{
		public Rk7ReferenceItemCashGroupConfigParamList (){
			// Keeps Items non-null when the XML holds no parameters.
			Items = new List<Rk7ReferenceItemParamItem>();	
		}
		
		[XmlArray(ElementName = "Items")]	
		[XmlArrayItem(ElementName="Item")]
		public List<Rk7ReferenceItemParamItem> Items { get; set; }
	}
}
