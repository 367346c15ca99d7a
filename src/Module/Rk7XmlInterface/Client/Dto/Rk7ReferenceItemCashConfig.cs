/*
 * One configuration entry: ident, file name, module ident and class, number, host name and number,
 * and flags as attributes. An optional Params element holds a list of parameter items.
 */
using System;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemCashConfig", Namespace = "")]
	public class Rk7ReferenceItemCashConfig
	{
		/// <summary>
		/// Number and Flags below are strings, so their text is kept as given. The int attributes
		/// throw during deserialization on non-numeric text.
		/// </summary>
		[XmlAttribute(AttributeName="Ident")]
		public int Ident {get;set;}

		[XmlAttribute(AttributeName="FileName")]
		public string FileName {get;set;}

		[XmlAttribute(AttributeName="ModIdent")]
		public int ModIdent {get;set;}

		[XmlAttribute(AttributeName="Number")]
		public string Number {get;set;}

		[XmlAttribute(AttributeName="HostName")]
		public string HostName {get;set;}

		[XmlAttribute(AttributeName="HostNum")]
		public int HostNum {get;set;}

		[XmlAttribute(AttributeName="ModClass")]
		public int ModClass {get;set;}

		[XmlAttribute(AttributeName="Flags")]
		public string Flags {get;set;}

		/// <summary>
		/// Stays null when the entry has no Params element, so check for null before reading it.
		/// </summary>
		[XmlElement(ElementName="Params")]
		public Rk7ReferenceItemCashGroupConfigParamList Params {get;set;}
	}
}
