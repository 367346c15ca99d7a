/*
 * Immutable command naming an order and the payment transaction on it to cancel.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class CancelPayCommand : IOrderCommand
    {
        public CancelPayCommand(Guid orderId, Guid transactionId)
        {
            OrderId = orderId;
            TransactionId = transactionId;
        }

        public Guid OrderId { get; }
        public Guid TransactionId { get; }
    }
}
