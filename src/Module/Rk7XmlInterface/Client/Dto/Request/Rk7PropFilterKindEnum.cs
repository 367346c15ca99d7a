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
        [XmlEnum(Name = "AND")] And = 1,

        /// <summary>
        /// Фильтр по свойству, сочетается с остальными через логическое "и" (то же, что <see cref="And"/>)
        /// </summary>
        [XmlIgnore] Prop = And
    }
}
