using System;
using Pos.Api.v2.Contracts.Enum;

namespace Pos.Api.v2.Contracts
{
    public class PosUserToken
    {
        /// <summary>
        /// Идентификатор контекста авторизации.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Токен авторизации.
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// Дата и время создания токена.
        /// </summary>
        public DateTime WhenCreated { get; set; }

        /// <summary>
        /// Гость, успешно прошедший аутентификацию.
        /// </summary>
        public Guid UserId { get; set; }

        /// <summary>
        /// Внешние учетные данные, использованные для авторизации.
        /// </summary>
        public string ExternalCredential { get; set; }

        /// <summary>
        /// Идентификатор заказа.
        /// </summary>
        public Guid? OrderId { get; set; }

        /// <summary>
        /// Метод, с использованием которого произошла успешная аутентификация.
        /// </summary>
        public CredentialType AuthorizedBy { get; set; }

        /// <summary>
        /// True only for barcode, long code, early check-in and the three NFC tag kinds. Every
        /// other CredentialType returns false, including any values added later.
        /// </summary>
        public bool CanPayByCard()
        {
            return AuthorizedBy == CredentialType.Barcode
                || AuthorizedBy == CredentialType.LongCode
                || AuthorizedBy == CredentialType.EarlyCheckin
                || AuthorizedBy == CredentialType.NfcTagAndroid
                || AuthorizedBy == CredentialType.NfcTagIPhone
                || AuthorizedBy == CredentialType.NfcTagUnknown;
        }
    }
}
