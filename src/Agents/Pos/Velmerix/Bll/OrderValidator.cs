/*
 * Checks an order and its product limits and throws on the first problem found, logging a warning
 * before each throw. Validate runs the order checks first and the limit checks second. Every money
 * amount goes through ValidateSum, which defers to MoneyHelper.IsValidMoneySum.
 */
using System;
using System.Linq;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using NLog;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll
{
	public class OrderValidator
	{
		private readonly ILogger log;

		public OrderValidator(ILogger log = null)
		{
		    this.log = log ?? LogManager.GetLogger(GetType().FullName);
		}

	    public void Validate(OrderAndLimits orderAndLimits, bool allowEmptyOrder)
	    {
	        ValidateOrder(orderAndLimits.Order, allowEmptyOrder);
	        ValidateProductLimits(orderAndLimits.Limits);
	    }

        public void ValidateOrder(Order order, bool allowEmptyOrder = false)
        {
            if (order == null)
            {
                throw new ArgumentException("Order not specified");
            }
		    // The open time must lie within 14 days either side of the local clock, with both
		    // bounds included. For example, with now at noon on day 20, an order opened at noon on
		    // day 5 is 15 days back and is rejected.
		    var now = DateTime.Now;
            if (order.OpenTime > now + orderOpenTimeValidShift || order.OpenTime < now - orderOpenTimeValidShift)
            {
                log.Warn(string.Format("Invalid order open time ({0})", order.OpenTime));
                throw new ArgumentException(string.Format(Resources.ClientResources.InvalidOrderOpenTime, order.OpenTime, now, orderOpenTimeValidShift.TotalDays));
            }
            ValidateSum(order.Sum, "Order.Sum");
            ValidateSum(order.SumAfterDiscount, "Order.SumAfterDiscount");
		    // When empty orders are allowed, a null Items list passes and the per-item loop below
		    // is skipped.
		    if(!allowEmptyOrder)
		    {
                if (order.Items == null || !order.Items.Any())
                {
                    log.Warn(string.Format("Order.Items propery is null or empty for order with id={0}", order.Id));
                    throw new ArgumentException(Resources.ClientResources.InvalidOrderItemsCount);
                }
            }
            if (order.Items != null)
		    {
		        foreach (var orderItem in order.Items)
		        {
		            ValidateSum(orderItem.Sum, "OrderItem.Sum");
		            ValidateSum(orderItem.SumAfterDiscount, "OrderItem.SumAfterDiscount");
		            ValidateSum(orderItem.Extracharge, "OrderItem.Extracharge");
		            ValidateSum(orderItem.Discount, "OrderItem.Discount");
                }
            }
        }

	    /// <summary>
	    /// A null limits array is accepted without any checks.
	    /// </summary>
	    public void ValidateProductLimits(ProductLimit[] limits)
	    {
	        if (limits == null)
	        {
	            return;
	        }
	        foreach (var productLimit in limits)
	        {
	            ValidateSum(productLimit.MaxDiscount, "ProductLimit.MaxDiscount");
	            ValidateSum(productLimit.MaxBonusPayment, "ProductLimit.MaxBonusPayment");
	        }
	    }

	    public void ValidateSum(decimal sum, string sumDescription)
	    {
	        if (!MoneyHelper.IsValidMoneySum(sum))
	        {
	            log.Warn(string.Format("Sum {0}:[{1}] is not valid money sum", sumDescription, sum));
	            // The reported parameter name is always "sum". The description appears only in the
	            // formatted message.
	            throw new ArgumentOutOfRangeException(string.Format(Resources.ClientResources.SumIsNotValidMoneySum, sumDescription, sum), nameof(sum));
	        }
	    }
        /// <summary>
        /// Half-width of the allowed open-time window, so the full window spans 28 days.
        /// </summary>
        private static TimeSpan orderOpenTimeValidShift = TimeSpan.FromDays(14);
	}
}
