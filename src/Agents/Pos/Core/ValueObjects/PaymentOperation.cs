/*
 * Immutable pairing of a payment with its own payment id; OrderStoredItem keeps it as JSON.
 */
using System;

namespace Agents.Pos.Core.ValueObjects
{
    public class PaymentOperation
    {
        public PaymentOperation(Payment payment, Guid paymentId)
        {
            Payment = payment;
            PaymentId = paymentId;
        }

        public Payment Payment { get;}
        public Guid PaymentId { get; }
    }
}
