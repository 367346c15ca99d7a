// ReSharper disable once CheckNamespace
namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Возможные типы доставки заказа.
    /// </summary>
    public enum DeliveryType
    {
        /// <summary>
        /// Доставка.
        /// </summary>
        Delivery,

        /// <summary>
        /// Самовывоз.
        /// </summary>
        SelfPickup
    }
}
