using System.ComponentModel;
using Pos.Api.v2.Contracts.Converters;

// ReSharper disable once CheckNamespace
namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Режим работы POS.
    /// </summary>
    [TypeConverter(typeof(EnumTypeConverter<PosMode>))]
    public enum PosMode
    {
        /// <summary>
        /// Заведение быстрого питания.
        /// </summary>
        FastFood,
        /// <summary>
        /// Ресторан.
        /// </summary>
        TableService
    }
}
