using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Возможность извлечения дочерних элементов словаря
    /// </summary>
    [Serializable]
    public enum Rk7WithChildItemsEnum
    {
        /// <summary>
        /// Дочерние элементы извлекать не нужно
        /// </summary>
        [XmlEnum(Name = "0")] None = 0,

        /// <summary>
        /// Извлечь только иерархию дочерних элементов в словаре (элементы, содержащиеся в родительском, из дочерних словарей НЕ извлекать)
        /// </summary>
        [XmlEnum(Name = "1")] OnlyHierarchyInDict = 1,

        /// <summary>
        /// Извлечь только элементы из дочерних словарей, ссылающиеся на элементы родительского словаря посредством РК7-объекта Reference. Иерархия в данном случае не учитывается.
        /// </summary>
        [XmlEnum(Name = "2")] ChildItemsFromOtherDicts = 2,

        /// <summary>
        /// Извлечь иерархию элементов в словаре И элементы из дочерних словарей, ссылающиеся на элементы родительского словаря посредством РК7-объекта Reference.
        /// </summary>
        [XmlEnum(Name = "3")] All = 3
    }
}
