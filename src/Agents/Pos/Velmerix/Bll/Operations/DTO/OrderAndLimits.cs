/*
 * Pairs an order with its product limits and an IsAnonymousMa flag that defaults to false; the
 * order id is read from the wrapped order.
 */
using System;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class OrderAndLimits : IWithOrderId
    {
        public OrderAndLimits(Order order, ProductLimit[] limits, bool isAnonymousMa = false)
        {
            Order = order;
            Limits = limits;
            IsAnonymousMa = isAnonymousMa;
        }

        public Order Order { get; }

        public ProductLimit[] Limits { get; }

        public bool IsAnonymousMa { get; }

        /// <summary>
        /// Order must be non-null, because both this method and OrderId dereference it.
        /// </summary>
        public string GetOrderIdOrNull()
        {
            return Order.Id.ToString();
        }

        public Guid OrderId => Order.Id;
    }
}
