using System;
using System.Xml.Serialization;

namespace Module.Rk7XmlInterface.Client.Dto
{
    /// <summary>
    /// Состояния транзакций
    /// </summary>
    [Serializable]
    public enum Rk7TransactionStatusTypeEnum
    {
        /// <summary>
        /// The wire values are numeric strings. No member exists for "2", so that value fails to
        /// deserialize. None is the default for an unset status.
        /// </summary>
        [XmlEnum(Name = "0")] None = 0,

        /// <summary>
        /// Не обработана
        /// </summary>
        [XmlEnum(Name = "1")] NotProcessed = 1,

        /// <summary>
        /// Обрабатывается запрос на авторизацию
        /// </summary>
        [XmlEnum(Name = "3")] AuthorizationInProcess = 3,

        /// <summary>
        /// Успешна
        /// </summary>
        [XmlEnum(Name = "4")] Success = 4,

        /// <summary>
        /// Подтверждена
        /// </summary>
        [XmlEnum(Name = "5")] Confirmed = 5,

        /// <summary>
        /// Аннулирована
        /// </summary>
        [XmlEnum(Name = "6")] Annuled = 6
    }
}
