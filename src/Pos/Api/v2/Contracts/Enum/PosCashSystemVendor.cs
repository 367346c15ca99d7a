using System;

namespace Pos.Api.v2.Contracts.Enum
{
    /// <summary>
    /// Кассовые системы
    /// </summary>
    public enum PosCashSystemVendor
    {
        /// <summary>
        /// Не указана
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Айко
        /// </summary>
        Iiko = 1,

        /// <summary>
        /// ЮКС
        /// </summary>
        Ucs = 2,

        /// <summary>
        /// SET Ритейл
        /// </summary>
        SetRetail = 3,

        /// <summary>
        /// ЭастКонцепт
        /// </summary>
        EastConcept = 4,

        /// <summary>
        /// УкрАтол
        /// </summary>
        UkAtol = 5,

        /// <summary>
        /// 1С
        /// </summary>
        Vendor1C = 6
    }
}
