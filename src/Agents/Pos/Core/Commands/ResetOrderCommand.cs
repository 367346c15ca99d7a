/*
 * Immutable command that carries the id of the order to reset.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class ResetOrderCommand : IOrderCommand
    {
        public Guid OrderId { get; }

        public ResetOrderCommand(Guid orderId)
        {
            OrderId = orderId;
        }
    }
}
