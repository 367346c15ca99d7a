// ReSharper disable once CheckNamespace
namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Тип заказа.
    /// </summary>
    public enum OrderType
    {
        /// <summary>
        /// Неизвестный.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// Фастфуд.
        /// </summary>
        FastFoodOrder = 1,

        /// <summary>
        /// Ресторанные заказы.
        /// </summary>
        TableServiceOrder = 2,

        /// <summary>
        /// Заказы с доставкой.
        /// </summary>
        DeliveryOrder = 3,

        /// <summary>
        /// Заказы в самообслуживание.
        /// </summary>
        SelfServiceOrder = 4,

        /// <summary>
        /// Нефтепродукты.
        /// </summary>
        PetroleumOrder = 6,

        /// <summary>
        /// Банкеты.
        /// </summary>
        BanquetOrder = 7,

        /// <summary>
        /// Ритейл.
        /// </summary>
        RetailOrder = 8,
    }
}
