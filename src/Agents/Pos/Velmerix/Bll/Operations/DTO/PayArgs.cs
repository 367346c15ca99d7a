/*
 * Immutable payment request holding the order id, the transaction id, the wallet payments and the
 * applied discounts. The arrays are stored by reference, so a caller who changes them afterwards
 * also changes these arguments.
 */
using System;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class PayArgs
    {
        public PayArgs(Guid orderId, Guid transactionId, WalletPayment[] payments, AppliedDiscount[] discounts)
        {
            OrderId = orderId;
            TransactionId = transactionId;
            Payments = payments;
            Discounts = discounts;
        }

        public Guid OrderId { get; }

        public Guid TransactionId { get; }

        public WalletPayment[] Payments { get; }

        public AppliedDiscount[] Discounts { get; }
    }
}
