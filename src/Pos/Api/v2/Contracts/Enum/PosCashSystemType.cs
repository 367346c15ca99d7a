using System;

namespace Pos.Api.v2.Contracts.Enum
{
    /// <summary>
    /// Тип кассовой системы кассы
    /// </summary>
    public enum CashSystemType
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// RKeeper6
        /// </summary>
        RKeeper6 = 1,

        /// <summary>
        /// RKeeper7
        /// </summary>
        RKeeper7 = 2,

        /// <summary>
        /// iiko.Front
        /// </summary>
        IikoFront = 3,

        /// <summary>
        /// SET-5
        /// </summary>
        Set5 = 4,

        /// <summary>
        /// ИНТЕЛЛЕКТ-СТИЛЬ
        /// </summary>
        IntellectStyle = 5,

        /// <summary>
        /// Frontol5
        /// </summary>
        Frontol5 = 6,

        /// <summary>
        /// 1С - Общепит
        /// </summary>
        Platform1C = 7,
    }
}
