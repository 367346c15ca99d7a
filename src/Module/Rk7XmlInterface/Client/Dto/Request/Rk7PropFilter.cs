using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Установка фильтра выбора для получения данных из справочника
    /// </summary>
    [Serializable]
    [XmlSerializerFormat]
    [XmlRootAttribute(ElementName = "Rk7PropFilter", Namespace = "")]
    public class Rk7PropFilter
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public Rk7PropFilter()
        {
            // Unset string properties stay null and are left out. The enum attributes are always
            // written, so these defaults are sent when the caller sets nothing.
            Masked = Rk7PropFilterMaskedEnum.False;
            // Without this, Kind would be the enum's default value instead of Or.
            Kind = Rk7PropFilterKindEnum.Or;
        }

        /// <summary>
        /// Имя свойства
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Name")]
        public String PropName { get; set; }

        /// <summary>
        /// Точное значение свойства
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Value")]
        public String PropValue { get; set; }

        /// <summary>
        /// Подстрока в значении свойства
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Substring")]
        public String SubString { get; set; }

        /// <summary>
        /// Необходимо ли учитывать код процента скрытия элемента
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Masked")]
        public Rk7PropFilterMaskedEnum Masked { get; set; }

        /// <summary>
        /// Диалект сочетания фильтров
        /// </summary>
        [XmlAttributeAttribute(AttributeName = "Kind")]
        public Rk7PropFilterKindEnum Kind { get; set; }
    }
}
