using System.ComponentModel;
using Pos.Api.v2.Contracts.Converters;

// ReSharper disable once CheckNamespace
namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Типы процессов.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter<FlowType>))]
    public enum FlowType
    {
        /// <summary>
        /// Предзаказ.
        /// </summary>
        Preorder,
        /// <summary>
        /// Ранняя регистрация.
        /// </summary>
        EarlyCheckin,
        /// <summary>
        /// NFC-метки в заведениях быстрого питания.
        /// </summary>
        NfcTagsFastFood
    }
}
