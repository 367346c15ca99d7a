/*
 * Immutable command that records when an order was closed, keeping the offset of the supplied
 * time.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class SetCloseTimeCommand : IOrderCommand
    {
        public Guid OrderId { get; }
        public DateTimeOffset CloseTime { get; }

        public SetCloseTimeCommand(Guid orderId, DateTimeOffset closeTime)
        {
            OrderId = orderId;
            CloseTime = closeTime;
        }
    }
}
