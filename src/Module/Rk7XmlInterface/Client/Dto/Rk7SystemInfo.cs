using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Информация о системе
    /// </summary>
    [XmlSerializerFormat]
    [XmlRoot( "SystemInfo", Namespace = "" )]
    [Serializable]
    public class Rk7SystemInfo
    {
        /// <summary>
        /// Absent attributes leave these defaults, so missing strings read as empty, not null, and
        /// missing numbers as 0.
        /// </summary>
        public Rk7SystemInfo()
        {
            SystemTime = 0;
            ReqSysVer = 0;
            NetName = string.Empty;
            ProcessId = 0;
            CashServerVersion = string.Empty;
            // ShiftDate stays a string, so its date format is not checked when reading.
            ShiftDate = string.Empty;
            // RestCode must be numeric; any other text makes deserialization throw.
            RestaurantCode = 0;
        }

        /// <summary>
        /// Бизнес-период
        /// </summary>
        [XmlElement( "BusinessPeriod" )]
        public Rk7RefItemBase BusinessPeriod { get; set; }

        /// <summary>
        /// Кассовая группа
        /// </summary>
        [XmlElement( "CashGroup" )]
        public Rk7RefItemBase CashGroup { get; set; }

        /// <summary>
        /// Ресторан
        /// </summary>
        [XmlElement( "Restaurant" )]
        public Rk7RefItemBase Restaurant { get; set; }

        /// <summary>
        /// Номер ревизии системного времени
        /// </summary>
        [XmlAttribute( "SystemTime" )]
        public long SystemTime { get; set; }

        /// <summary>
        /// Версия сервера RK7
        /// </summary>
        [XmlAttribute( "ReqSysVer" )]
        public int ReqSysVer { get; set; }

        /// <summary>
        /// Компьютер, на котором запущен RK7 Manager
        /// </summary>
        [XmlAttribute( "NetName" )]
        public string NetName { get; set; }

        /// <summary>
        /// Идентификатор запущенного процесса
        /// </summary>
        [XmlAttribute( "ProcessID" )]
        public int ProcessId { get; set; }

        /// <summary>
        /// Версия кассового сервера
        /// </summary>
        [XmlAttribute( "CashServerVersion" )]
        public string CashServerVersion { get; set; }

        /// <summary>
        /// Учетная дата
        /// </summary>
        [XmlAttribute( "ShiftDate" )]
        public string ShiftDate { get; set; }

        /// <summary>
        /// Код ресторана
        /// </summary>
        [XmlAttribute( "RestCode" )]
        public int RestaurantCode { get; set; }
    }
}
