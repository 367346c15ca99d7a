using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto.Response
{
    /// <summary>
    /// Результат выполнения запроса
    /// </summary>
    [Serializable]
    public enum Rk7QueryResultStatusEnum
    {
        /// <summary>
        /// Неизвестно
        /// </summary>
        [XmlEnum(Name = "Unknown")] Unknown = 0,

        /// <summary>
        /// Запрос выполнен успешно
        /// </summary>
        [XmlEnum(Name = "Ok")] Ok = 1,

        /// <summary>
        /// Изменения не требовались
        /// </summary>
        [XmlEnum(Name = "No changes")] NoChanges = 2,

        /// <summary>
        /// Выполнение начато, но реальных результатов пока нет
        /// </summary>
        [XmlEnum(Name = "Execution Started")] ExecutionStarted = 3,

        /// <summary>
        /// Ошибка разобра запроса
        /// </summary>
        [XmlEnum(Name = "Query Parse Error")] QueryParseError = 4,

        /// <summary>
        /// Плохие параметры запроса
        /// </summary>
        [XmlEnum(Name = "Bad Query Parameters")] BadQueryParameters = 5,

        /// <summary>
        /// Ошибка выполнения запроса
        /// </summary>
        [XmlEnum(Name = "Query Executing Error")] QueryExecutionError = 6,

        /// <summary>
        /// Ошибка выдачи результатов
        /// </summary>
        [XmlEnum(Name = "Result Writing Error")] ResultWritingError = 7
    }
}
