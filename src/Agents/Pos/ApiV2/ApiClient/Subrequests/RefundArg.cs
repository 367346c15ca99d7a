/*
 * Read-only bundle of refund inputs: order, transaction, wallet refunds and cancelled order items,
 * handed whole to RefundSubRequest; the arrays are stored as given.
 */
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class RefundArg
    {
        public RefundArg(Guid orderId, Guid transactionId, WalletRefund[] refunds, CancelledOrderItem[] cancelledItems)
        {
            OrderId = orderId;
            TransactionId = transactionId;
            Refunds = refunds;
            CancelledItems = cancelledItems;
        }

        public readonly Guid OrderId;
        public readonly Guid TransactionId;
        public readonly WalletRefund[] Refunds;
        public readonly CancelledOrderItem[] CancelledItems;
    }
}
