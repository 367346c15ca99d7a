using System;

namespace Pos.Api.v2.Contracts.Enum
{
    /// <summary>
    /// Тип идентификатора
    /// </summary>
    public enum CredentialType
    {
        /// <summary>
        /// Номер в ВЭД
        /// </summary>
        External = 1,

        /// <summary>
        /// Номер телефона
        /// </summary>
        Phone = 2,

        /// <summary>
        /// Номер карты
        /// </summary>
        CardNumber = 3,

        /// <summary>
        /// Трек карты
        /// </summary>
        CardTrack = 4,

        /// <summary>
        /// Id
        /// </summary>
        Id = 5,

        /// <summary>
        /// Штрихкод
        /// </summary>
        Barcode = 6,

        /// <summary>
        /// Qr-код
        /// </summary>
        QrCode = 7,

        /// <summary>
        /// Удлинненный код карты
        /// </summary>
        LongCode = 8,

        /// <summary>
        /// Nfc метка Android
        /// </summary>
        NfcTagAndroid = 9,

        /// <summary>
        /// Nfc метка Iphone
        /// </summary>
        NfcTagIPhone = 10,

        /// <summary>
        /// Nfc метка неизвестного устройства
        /// </summary>
        NfcTagUnknown = 11,

        /// <summary>
        /// Ранняя регистрация
        /// </summary>
        EarlyCheckin = 12,
    }
}
