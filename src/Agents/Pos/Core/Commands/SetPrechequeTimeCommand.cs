/*
 * Immutable command that records the precheque time of an order, keeping the offset of the
 * supplied value.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class SetPrechequeTimeCommand : IOrderCommand
    {
        public Guid OrderId { get; }
        public DateTimeOffset PrechequeTime { get; }

        public SetPrechequeTimeCommand(Guid orderId, DateTimeOffset prechequeTime)
        {
            OrderId = orderId;
            PrechequeTime = prechequeTime;
        }
    }
}
