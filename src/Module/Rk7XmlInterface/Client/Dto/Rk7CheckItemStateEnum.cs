using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Состояния пречека/карты столов
    /// </summary>
    [Serializable]
    public enum Rk7CheckItemStateEnum
    {
        [XmlEnum(Name = "0")] None = 0,

        /// <summary>
        /// Открытый
        /// </summary>
        [XmlEnum(Name = "1")] Opened = 1,

        /// <summary>
        /// Фиксированный
        /// </summary>
        [XmlEnum(Name = "3")] Fixed = 3,

        /// <summary>
        /// Печатавшийся
        /// </summary>
        [XmlEnum(Name = "4")] Printed = 4,

        /// <summary>
        /// Частично оплаченный
        /// </summary>
        [XmlEnum(Name = "5")] PartialClosed = 5,

        /// <summary>
        /// Оплаченный
        /// </summary>
        [XmlEnum(Name = "6")] Closed = 6,

        /// <summary>
        /// То же, что <see cref="Closed"/>
        /// </summary>
        [XmlIgnore] Payed = Closed,

        /// <summary>
        /// Удаленный
        /// </summary>
        [XmlEnum(Name = "7")] Deleted = 7,

        /// <summary>
        /// Не приготовленный
        /// </summary>
        [XmlEnum(Name = "8")] NotCooked = 8,

        /// <summary>
        /// Переданный на склад
        /// </summary>
        [XmlEnum(Name = "9")] SentToWH = 9
    }
}
