/*
 * Immutable pair of an order identifier and a transaction identifier, both fixed by the
 * constructor and exposed read-only.
 */
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class CancelPayArgs
    {
        public CancelPayArgs(Guid orderId, Guid transactionId)
        {
            OrderId = orderId;
            TransactionId = transactionId;
        }

        public Guid OrderId { get; }

        public Guid TransactionId { get; }
    }
}
