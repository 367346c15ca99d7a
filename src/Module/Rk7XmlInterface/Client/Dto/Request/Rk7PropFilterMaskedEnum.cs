using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Request
{
    /// <summary>
    /// Необходимость учета кода процента скрытия элемента
    /// </summary>
    [Serializable]
    public enum Rk7PropFilterMaskedEnum
    {
        /// <summary>
        /// Не учитывать
        /// </summary>
        [XmlEnum(Name = "0")] False = 0,

        /// <summary>
        /// Учитывать
        /// </summary>
        [XmlEnum(Name = "1")] True = 1,

        /// <summary>
        /// Значение задано как есть (то же, что <see cref="False"/>)
        /// </summary>
        [XmlIgnore] Ok = False,

        /// <summary>
        /// Значение задано маской (то же, что <see cref="True"/>)
        /// </summary>
        [XmlIgnore] Mask = True
    }
}
