/*
 * Immutable command asking to refund a bonus payment of the given sum. The payment is identified
 * by its order and transaction ids.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class RefundBonusPaymentCommand : IOrderCommand
    {
        public RefundBonusPaymentCommand(Guid orderId, Guid transactionId, decimal sum)
        {
            OrderId = orderId;
            TransactionId = transactionId;
            Sum = sum;
        }

        public Guid OrderId { get; }
        public Guid TransactionId { get; }
        public decimal Sum { get; }
    }
}
