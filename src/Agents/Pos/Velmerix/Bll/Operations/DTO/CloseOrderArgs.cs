/*
 * Immutable arguments for closing an order: the order id and the decimal sum on which the bonus is
 * based.
 */
using System;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class CloseOrderArgs : IWithOrderId
    {
        public CloseOrderArgs(Guid orderId, decimal sumForBonus)
        {
            OrderId = orderId;
            SumForBonus = sumForBonus;
        }

        public Guid OrderId { get; }

        public decimal SumForBonus { get; }

        /// <summary>
        /// Returns the order id as text, which is never null.
        /// </summary>
        public string GetOrderIdOrNull()
        {
            return OrderId.ToString();
        }
    }
}
