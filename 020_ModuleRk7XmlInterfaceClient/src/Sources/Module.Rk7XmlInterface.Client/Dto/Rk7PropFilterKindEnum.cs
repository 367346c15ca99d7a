using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Способ сочетания фильтров выбора
    /// </summary>
    [Serializable]
    public enum Rk7PropFilterKindEnum
    {
        /// <summary>
        /// Объединение фильтров выбора через логическое "или"
        /// </summary>
        [XmlEnum(Name = "OR")] Or = 0,

        /// <summary>
        /// Объединение фильтров выбора через логическое "и"
        /// </summary>
        [XmlEnum(Name = "AND")] And = 1
    }
}
