/*
 * A cash group reference item: its settings as attributes, an optional ConfigList element and its
 * cash stations under RIChildItems. Each TCashStation child is read into CashStations, and each
 * station carries its own devices and config, so one deserialized group holds the whole station
 * tree below it. Every setting is taken straight from attribute text as a string, int, long or
 * bool.
 */
using System;
using System.Collections.Generic;

using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
	[Serializable]
	[XmlSerializerFormat]
	[XmlRoot(ElementName="Rk7ReferenceItemCashGroup", Namespace = "")]
	public class Rk7ReferenceItemCashGroup : Rk7ReferenceItemHierarchyBaseNonVisual
	{
		public Rk7ReferenceItemCashGroup()
		{
			// CashStations starts empty, so a group without RIChildItems has no stations rather
			// than null.
			CashStations = new List<Rk7ReferenceItemCashStation>();
		}
		
		/// <summary>
		/// Null when the group has no ConfigList element.
		/// </summary>
		[XmlElement(ElementName="ConfigList")]
		public Rk7ReferenceItemCashConfigList ConfigList { get; set; }
		
		/// <summary>
		/// XmlSerializer skips children of RIChildItems that are not named TCashStation.
		/// </summary>
		[XmlArray(ElementName = "RIChildItems")]
		[XmlArrayItem(ElementName="TCashStation")]
		public List<Rk7ReferenceItemCashStation> CashStations {get;set;}
		
		[XmlAttribute (AttributeName="AllowConnectTo")]
		public string AllowConnectTo { get; set; }

		/// <summary>
		/// Bool attributes follow xsd:boolean: "true", "false", "1" or "0". Any other text makes
		/// deserialization throw.
		/// </summary>
		[XmlAttribute (AttributeName="AutoSelfUpdate")]
		public bool IsAutoSelfUpdate { get; set; }

		[XmlAttribute (AttributeName="BackupCopiesQnt")]
		public int BackupCopiesQuantity { get; set; }

		[XmlAttribute (AttributeName="BackupPath")]
		public string BackupPath { get; set; }

		[XmlAttribute (AttributeName="BackupShiftQnt")]
		public int BackupShiftQuantity { get; set; }

		[XmlAttribute (AttributeName="BackupTimeOut")]
		public int BackupTimeOut { get; set; }

		/// <summary>
		/// The property name and attribute name differ. Only the attribute name appears in the XML,
		/// and it must match exactly, including case.
		/// </summary>
		[XmlAttribute (AttributeName="BackupTransactionQnt")]
		public int BackupTransactionQUantity { get; set; }

		[XmlAttribute (AttributeName="FTPBindAddr")]
		public string FtpBindAddress { get; set; }

		[XmlAttribute (AttributeName="FTPDataPort")]
		public int FtpDataPort { get; set; }

		[XmlAttribute (AttributeName="FTPGetAvail")]
		public bool IsFtpGetAvail { get; set; }

		[XmlAttribute (AttributeName="FTPInfoPort")]
		public int FtpInfoPort { get; set; }

		/// <summary>
		/// Maps the HTTPPrivilege attribute, which is distinct from the HTTPWebPrivilege and
		/// HTTPXMLPrivilege attributes below.
		/// </summary>
		[XmlAttribute (AttributeName="HTTPPrivilege")]
		public int HttpApiPrivilege { get; set; }

		[XmlAttribute (AttributeName="HTTPBindAddr")]
		public string HttpBindAddress { get; set; }

		[XmlAttribute (AttributeName="HTTPGetAvail")]
		public bool IsHttpGetAvail { get; set; }

		[XmlAttribute (AttributeName="HTTPLogFiles")]
		public int HttpLogFiles { get; set; }

		[XmlAttribute (AttributeName="HTTPLogPath")]
		public string HttpLogPath { get; set; }

		[XmlAttribute (AttributeName="HTTPLogQuery")]
		public bool IsHttpLogQuery { get; set; }

		[XmlAttribute (AttributeName="HTTPNoLogginQueries")]
		public string HttpNoLogginQueries { get; set; }

		[XmlAttribute (AttributeName="HTTPServPort")]
		public int HttpServPort { get; set; }

		[XmlAttribute (AttributeName="HTTPWebPrivilege")]
		public int HttpWebPrivilege { get; set; }

		[XmlAttribute (AttributeName="HTTPXMLPrivilege")]
		public int HttpXmlPrivilege { get; set; }

		[XmlAttribute (AttributeName="KeyNumber")]
		public string KeyNumber { get; set; }

		[XmlAttribute (AttributeName="License")]
		public string License { get; set; }

		[XmlAttribute (AttributeName="LicenseVerN")]
		public string LicenseVerN { get; set; }

		/// <summary>
		/// LicExpireAt is kept as raw text, whereas PDALicExpireAt below must be a number that fits
		/// in a long.
		/// </summary>
		[XmlAttribute (AttributeName="LicExpireAt")]
		public string LicExpireAt { get; set; }

		[XmlAttribute (AttributeName="LicHardKeyN")]
		public string LicHardKeyN { get; set; }

		[XmlAttribute (AttributeName="LicReqData")]
		public string LicReqData { get; set; }

		[XmlAttribute (AttributeName="LicReqState")]
		public string LicReqState { get; set; }

		[XmlAttribute (AttributeName="LicStations")]
		public int LicStations { get; set; }

		[XmlAttribute (AttributeName="MonitorConnect")]
		public bool IsMonitorConnect { get; set; }

		[XmlAttribute (AttributeName="NeedBackup")]
		public bool IsNeedBackup { get; set; }

		[XmlAttribute (AttributeName="NetName")]
		public string NetName { get; set; }

		[XmlAttribute (AttributeName="OnLine")]
		public bool IsOnLine { get; set; }

		[XmlAttribute (AttributeName="OnLineDataExportPeriod")]
		public string OnLineDataExportPeriod { get; set; }

		/// <summary>
		/// ParentCashGroup and Restaurant are plain integers here, and a missing attribute leaves
		/// them at 0.
		/// </summary>
		[XmlAttribute (AttributeName="ParentCashGroup")]
		public int ParentCashGroup { get; set; }

		[XmlAttribute (AttributeName="PDALicense")]
		public string PdaLicense { get; set; }

		/// <summary>
		/// Non-numeric text in this attribute makes deserialization throw.
		/// </summary>
		[XmlAttribute (AttributeName="PDALicExpireAt")]
		public long PdaLicExpireAt { get; set; }

		[XmlAttribute (AttributeName="PDALicStations")]
		public int PdaLicStations { get; set; }

		[XmlAttribute (AttributeName="PrevLicense")]
		public string PrevLicense { get; set; }

		/// <summary>
		/// Bound to the PrintLogPath attribute despite the property name.
		/// </summary>
		[XmlAttribute (AttributeName="PrintLogPath")]
		public string PriceLogPath { get; set; }

		[XmlAttribute (AttributeName="Restaurant")]
		public int Restaurant { get; set; }

		[XmlAttribute (AttributeName="SendOnLineData")]
		public bool IsSendOnLineData { get; set; }

		[XmlAttribute (AttributeName="SendShiftsData")]
		public bool IsSendShiftsData { get; set; }

		[XmlAttribute (AttributeName="ServerSyncData")]
		public int ServerSyncData { get; set; }

		[XmlAttribute (AttributeName="SyncReferences")]
		public bool IsSyncReferences { get; set; }

		[XmlAttribute (AttributeName="SyncStatesFlags")]
		public string SyncStatesFlags { get; set; }

		[XmlAttribute (AttributeName="TimeSyncNetName")]
		public string TimeSyncNetName { get; set; }

		[XmlAttribute (AttributeName="WorkModulesDBs")]
		public bool IsWorkModulesDbs { get; set; }
	}
}
