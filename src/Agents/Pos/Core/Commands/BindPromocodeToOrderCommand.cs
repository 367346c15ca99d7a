/*
 * Immutable command that pairs a promocode string with the order it should be bound to. Neither
 * value is checked here.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class BindPromocodeToOrderCommand : IOrderCommand
    {
        public string Promocode { get; }
        public Guid OrderId { get; }

        public BindPromocodeToOrderCommand(string promocode, Guid orderId)
        {
            Promocode = promocode;
            OrderId = orderId;
        }
    }
}
