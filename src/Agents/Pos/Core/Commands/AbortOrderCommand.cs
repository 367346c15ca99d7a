/*
 * Immutable command that carries only the id of the order to abort.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class AbortOrderCommand : IOrderCommand
    {
        public Guid OrderId { get; }

        public AbortOrderCommand(Guid orderId)
        {
            OrderId = orderId;
        }
    }
}
