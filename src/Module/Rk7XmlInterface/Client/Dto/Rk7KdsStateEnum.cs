using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Состояния для KDS
    /// </summary>
    [Serializable]
    public enum Rk7KdsStateTypeEnum
    {
        /// <summary>
        /// None maps to an empty string. An empty value reads back as None, and None is written as
        /// an empty value rather than left out. Text not listed here makes deserialization throw.
        /// </summary>
        [XmlEnum(Name = "")] None = 0,

        /// <summary>
        /// Передано
        /// </summary>
        [XmlEnum(Name = "sent")] Sent = 1,

        /// <summary>
        /// Приготовление
        /// </summary>
        [XmlEnum(Name = "started")] Started = 2,

        /// <summary>
        /// Готово
        /// </summary>
        [XmlEnum(Name = "ready")] Ready = 3,

        /// <summary>
        /// Взято в работу
        /// </summary>
        [XmlEnum(Name = "taken")] Taken = 4,

        /// <summary>
        /// Собирается
        /// </summary>
        [XmlEnum(Name = "collect")] Collect = 5,

        /// <summary>
        /// Собрано
        /// </summary>
        [XmlEnum(Name = "collected")] Collected = 6,

        /// <summary>
        /// Приостановлено в режиме park
        /// </summary>
        [XmlEnum(Name = "startpark")] StartPark = 7,

        /// <summary>
        /// Возобновлено в режиме park
        /// </summary>
        [XmlEnum(Name = "endpark")] EndPark = 8
    }
}
