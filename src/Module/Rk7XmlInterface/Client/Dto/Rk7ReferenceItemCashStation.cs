/*
 * A cash station reference item: its settings as attributes, optional ConfigList and
 * PrinterAssigns elements, and its devices as TRK7Device children under RIChildItems. It sits
 * inside a cash group's station list and holds the device level of that tree.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemCashStation", Namespace = "")]
	public class Rk7ReferenceItemCashStation : Rk7ReferenceItemHierarchyBaseNonVisual
	{
		
		public Rk7ReferenceItemCashStation()
		{
			// Devices starts empty, while ConfigList and PrinterAssigns stay null when their
			// elements are absent.
			Devices = new List<Rk7ReferenceItemDevice>();
		}
		
		[XmlElement (ElementName="ConfigList")]
		public Rk7ReferenceItemCashConfigList ConfigList { get; set; }
		
		[XmlElement (ElementName="PrinterAssigns")]
		public Rk7ReferenceItemPrinterAssignList PrinterAssigns { get; set; }
		
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TRK7Device")]
		public List<Rk7ReferenceItemDevice> Devices {get;set;}
		
		[XmlAttribute (AttributeName="AfterShiftClosure")]
		public string AfterShiftClosure { get; set; }

		[XmlAttribute (AttributeName="AutoSelfUpdate")]
		public bool AutoSelfUpdate { get; set; }

		/// <summary>
		/// Unlike the group's int ParentCashGroup, the station's CashGroup is kept as text.
		/// </summary>
		[XmlAttribute (AttributeName="CashGroup")]
		public string CashGroup { get; set; }

		[XmlAttribute (AttributeName="Colors")]
		public string Colors { get; set; }

		[XmlAttribute (AttributeName="DataSendTimeout")]
		public int DataSendTimeout { get; set; }

		[XmlAttribute (AttributeName="DefHallPlanID")]
		public int DefHallPlanId { get; set; }

		[XmlAttribute (AttributeName="FileManagerPath")]
		public string FileManagerPath { get; set; }

		[XmlAttribute (AttributeName="GraphicParameters")]
		public string GraphicParameters { get; set; }

		[XmlAttribute (AttributeName="NetName")]
		public string NetName { get; set; }

		[XmlAttribute (AttributeName="OSType")]
		public string OsType { get; set; }

		/// <summary>
		/// Integer attributes here default to 0 when missing, and non-numeric text makes
		/// deserialization throw.
		/// </summary>
		[XmlAttribute (AttributeName="ReserveCashGroupID")]
		public int ReserveCashGroupId { get; set; }

		[XmlAttribute (AttributeName="Resolution")]
		public int Resolution { get; set; }

		[XmlAttribute (AttributeName="RightLvl")]
		public int RightLevel { get; set; }

		[XmlAttribute (AttributeName="STType")]
		public string StType { get; set; }

		[XmlAttribute (AttributeName="SyncStatesFlags")]
		public string SyncStatesFlags { get; set; }

		/// <summary>
		/// Accepts xsd:boolean text only, like AutoSelfUpdate above.
		/// </summary>
		[XmlAttribute (AttributeName="WaitDataSended")]
		public bool IsWaitDataSended { get; set; }
	}
}
