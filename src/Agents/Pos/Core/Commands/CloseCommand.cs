/*
 * Immutable command that carries the id of the order to close.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class CloseCommand : IOrderCommand
    {
        public CloseCommand(Guid orderId)
        {
            OrderId = orderId;
        }

        public Guid OrderId { get; }
    }
}
