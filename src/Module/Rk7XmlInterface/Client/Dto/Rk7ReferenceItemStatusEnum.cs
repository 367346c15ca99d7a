using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Состояние элемента справочника
    /// </summary>
    [Serializable]
    public enum Rk7ReferenceItemStatusEnum
    {
        /// <summary>
        /// Черновик
        /// </summary>
        [XmlEnum(Name = "rsDraft")] Draft = 0,

        /// <summary>
        /// Действующий
        /// </summary>
        [XmlEnum(Name = "rsActive")] Active = 1,

        /// <summary>
        /// Не действующий (устаревший)
        /// </summary>
        [XmlEnum(Name = "rsInactive")] Inactive = 2,

        /// <summary>
        /// Удалённый
        /// </summary>
        [XmlEnum(Name = "rsDeleted")] Deleted = 3
    }
}
