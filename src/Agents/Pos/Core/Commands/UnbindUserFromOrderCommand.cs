/*
 * Immutable command that carries the id of the order whose bound user should be removed.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class UnbindUserFromOrderCommand : IOrderCommand
    {
        public Guid OrderId { get; }

        public UnbindUserFromOrderCommand(Guid orderId)
        {
            OrderId = orderId;
        }
    }
}
