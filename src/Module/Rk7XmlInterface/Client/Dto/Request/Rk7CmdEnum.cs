using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Перечень рабочих команд
    /// </summary>
    [Serializable]
    public enum Rk7CmdEnum
    {
        /// <summary>
        /// Zero is the default, so a command whose type is never set serializes as "Unknown".
        /// XmlSerializer writes the XmlEnum Name, not the number. Renaming a member keeps the wire
        /// value, but editing a Name changes the command text sent and accepted.
        /// </summary>
        [XmlEnum(Name = "Unknown")] Unknown = 0,

        /// <summary>
        /// Команда получения системной информации
        /// </summary>
        [XmlEnum(Name = "GetSystemInfo")] GetSystemInfo = 1,

        /// <summary>
        /// Команда получения системной информации
        /// </summary>
        [XmlEnum(Name = "GetSystemInfo2")] GetSystemInfo2 = 2,

        /// <summary>
        /// Команда получения списка справочников
        /// </summary>
        [XmlEnum(Name = "GetRefList")] GetRefList = 3,

        /// <summary>
        /// Команда выборки данных из одного справочника
        /// </summary>
        [XmlEnum(Name = "GetRefData")] GetRefData = 4,

        /// <summary>
        /// Команда получения списка документов
        /// </summary>
        [XmlEnum(Name = "GetOrderList")] GetOrderList = 5,

        /// <summary>
        /// Команда выбора данных документа
        /// </summary>
        [XmlEnum(Name = "GetOrder")] GetOrder = 6,

        /// <summary>
        /// Команда сохранения документа
        /// </summary>
        [XmlEnum(Name = "SaveOrder")] SaveOrder = 7,

        /// <summary>
        /// Команда изменения данных справочника
        /// </summary>
        [XmlEnum(Name = "SetRefData")] SetRefData = 8,

        /// <summary>
        /// Команда пересчета заказа
        /// </summary>
        [XmlEnum(Name = "CalcOrder2")] CalcOrder2 = 9,

        /// <summary>
        /// Команда оплаты
        /// </summary>
        [XmlEnum(Name = "PayOrder")] PayOrder = 10
    }
}
