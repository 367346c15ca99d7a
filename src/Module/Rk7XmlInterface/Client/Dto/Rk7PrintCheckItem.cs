/*
 * Maps one printed check to XML: author, an optional reason and delete manager, repeated Pay and
 * Prepay elements, and check attributes such as number, amount and times. The constructor prepares
 * empty payment lists, so callers can iterate them even when the XML has none.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable] 
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7PrintCheckItem", Namespace = "")] 
	public class Rk7PrintCheckItem
	{
		public Rk7PrintCheckItem ()
		{
			// Reason and DeleteManager stay null when their elements are absent. Author is not set
			// here either, so it is null unless the XML has it.
			Reason = null;
			DeleteManager = null;
			// [XmlElement] on a list means each payment is a bare sibling <Pay> element with no
			// wrapper. A check without any payments keeps this empty list rather than null.
			Pays = new List<Rk7PayItem>();
            Prepays = new List<Rk7PrepayItem>();
		}

		[XmlElement(ElementName="Author")]
		public Rk7EmployeeItem Author { get; set; }

		[XmlElement(ElementName="Reason")]
		public Rk7RefItemBase Reason { get; set; }

		[XmlElement(ElementName="DeleteManager")]
		public Rk7EmployeeItem DeleteManager { get; set; }
		
		[XmlElement(ElementName="Pay")]
		public List<Rk7PayItem> Pays { get; set; }

        [XmlElement(ElementName = "Prepay")]
        public List<Rk7PrepayItem> Prepays { get; set; }

		[XmlAttribute(AttributeName="uni")]
		public int Uni { get; set; }

		[XmlAttribute(AttributeName="line_guid")]
		public string LineGuid { get; set; }

		[XmlAttribute(AttributeName="seat")]
		public int Seat { get; set; }
		
		[XmlAttribute(AttributeName="CheckNum")]
		public int CheckNumber { get; set; }
		
		[XmlAttribute(AttributeName="invoice")]
		public int Invoice { get; set; }

		[XmlAttribute(AttributeName="amount")]
		public int Amount { get; set; }

		[XmlAttribute(AttributeName="deleted")]
		public bool IsDeleted { get; set; }

       [XmlAttribute(AttributeName = "bill")]
        public bool IsBill { get; set; }

        /// <summary>
        /// XmlSerializer parses this as xsd:dateTime. A missing attribute leaves DateTime.MinValue,
        /// and text in another format makes deserialization throw.
        /// </summary>
        [XmlAttribute(AttributeName = "printTime")]
        public DateTime PrintTime { get; set; }
        
        [XmlAttribute(AttributeName = "startTime")]
        public DateTime StartTime { get; set; }
	}
}
