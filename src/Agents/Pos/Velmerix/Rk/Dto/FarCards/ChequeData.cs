/*
 * Holds the body of one cheque: order and fiscal identifiers as attributes, then six wrapped lists
 * of persons, categories, discounts, payments, taxes and lines. The constructor creates every list
 * empty. Code that fills a cheque can therefore add items straight away, and XML output contains
 * each wrapper element whether or not it has entries.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;
using Newtonsoft.Json;

namespace Agents.Pos.Velmerix.Rk.Dto.FarCards
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName = "chequeData", Namespace = "")]
	[JsonObject(MemberSerialization.OptIn)]
	public class ChequeData
	{
		/// <summary>
		/// OrderNumber and OrderGuid are both plain strings, so any format the source sends passes
		/// through unchanged.
		/// </summary>
		[JsonProperty(PropertyName = "ordernum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "ordernum")]
		public string OrderNumber { get; set; }

		[JsonProperty(PropertyName = "orderguid", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "orderguid")]
		public string OrderGuid { get; set; }

		/// <summary>
		/// Guest count is kept as a string, so neither serializer checks it as a number.
		/// </summary>
		[JsonProperty(PropertyName = "guests", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "guests")]
		public string GuestCount { get; set; }

		[JsonProperty(PropertyName = "checknum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "checknum")]
		public string ChequeNumber { get; set; }

		[JsonProperty(PropertyName = "tablename", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "tablename")]
		public string TableName { get; set; }

		/// <summary>
		/// Order category and type are opaque strings here; this class maps neither to any code.
		/// </summary>
		[JsonProperty(PropertyName = "order_cat", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "order_cat")]
		public string OrderCategory { get; set; }

		[JsonProperty(PropertyName = "order_type", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "order_type")]
		public string OrderType { get; set; }

		[JsonProperty(PropertyName = "startservice", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "startservice")]
		public DateTime StartService { get; set; }

		/// <summary>
		/// Unlike StartService, this may be missing from JSON, but as a non-nullable DateTime it
		/// then stays DateTime.MinValue and is still written to XML.
		/// </summary>
		[JsonProperty(PropertyName = "closedatetime", Required = Required.Default)]
		[XmlAttribute(AttributeName = "closedatetime")]
		public DateTime CloseDateTime { get; set; }

		[JsonProperty(PropertyName = "checkguid", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "checkguid")]
		public string ChequeGuid { get; set; }

		[JsonProperty(PropertyName = "printnum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "printnum")]
		public string PrintNumber { get; set; }

		/// <summary>
		/// The print and fiscal number fields are all strings that JSON must not set to null,
		/// though they may be left out.
		/// </summary>
		[JsonProperty(PropertyName = "extfiscid", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "extfiscid")]
		public string ExtFiscalId { get; set; }

		[JsonProperty(PropertyName = "delprintnum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "delprintnum")]
		public string DelPrintNumber { get; set; }

		[JsonProperty(PropertyName = "fiscdocnum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "fiscdocnum")]
		public string FiscalDocumentNumber { get; set; }

		[JsonProperty(PropertyName = "delfiscdocnum", Required = Required.DisallowNull)]
		[XmlAttribute(AttributeName = "delfiscdocnum")]
		public string DelFiscalDocumentNumber { get; set; }

		[JsonProperty(PropertyName = "persistentcomment", Required = Required.Default)]
		[XmlAttribute(AttributeName = "persistentcomment")]
		public string PersistentComment { get; set; }

		[JsonProperty(PropertyName = "CHECKPERSONS", Required = Required.Default)]
		[XmlArray(ElementName = "CHECKPERSONS")]
		[XmlArrayItem(ElementName = "PERSON")]
		public List<Person> Persons { get; set; }

		/// <summary>
		/// Each list is wrapped. XmlArray names the outer element and XmlArrayItem renames every
		/// entry, so a Category is written as CATEG here rather than under the category name in its
		/// XmlRoot.
		/// </summary>
		[JsonProperty(PropertyName = "CHECKCATEGS", Required = Required.Default)]
		[XmlArray(ElementName = "CHECKCATEGS")]
		[XmlArrayItem(ElementName = "CATEG")]
		public List<Category> Categories { get; set; }

		[JsonProperty(PropertyName = "CHECKDISCOUNTS", Required = Required.Default)]
		[XmlArray(ElementName = "CHECKDISCOUNTS")]
		[XmlArrayItem(ElementName = "DISCOUNT")]
		public List<Discount> Discounts { get; set; }

		[JsonProperty(PropertyName = "CHECKPAYMENTS", Required = Required.Default)]
		[XmlArray(ElementName = "CHECKPAYMENTS")]
		[XmlArrayItem(ElementName = "PAYMENT")]
		public List<Payment> Payments { get; set; }

		[JsonProperty(PropertyName = "CHECKTAXES", Required = Required.Default)]
		[XmlArray(ElementName = "CHECKTAXES")]
		[XmlArrayItem(ElementName = "TAX")]
		public List<Tax> Taxes { get; set; }

		[JsonProperty(PropertyName = "CHECKLINES", Required = Required.Default)]
		[XmlArray(ElementName = "CHECKLINES")]
		[XmlArrayItem(ElementName = "LINE")]
		public List<Line> Lines { get; set; }

		/// <summary>
		/// Newtonsoft reuses these list instances by default and appends parsed items to them, and
		/// they start empty. Assigning null to a list afterwards removes its wrapper element from
		/// the XML.
		/// </summary>
		public ChequeData()
		{
			Persons = new List<Person>();
			Categories = new List<Category>();
			Discounts = new List<Discount>();
			Payments = new List<Payment>();
			Taxes = new List<Tax>();
			Lines = new List<Line>();
		}
	}
}
