/*
 * Immutable record of a payment sum and its external transaction id.
 */
using System;

namespace Agents.Pos.Core.ValueObjects
{
    public class Payment
    {
        public Payment(decimal summ, Guid externalTransactionId)
        {
            Summ = summ;
            ExternalTransactionId = externalTransactionId;
        }

        public decimal Summ { get; }
        public Guid ExternalTransactionId { get;  }
    }
}
