/*
 * Computes how much of an order a guest may pay with bonuses under an organization's rules.
 * CalculateLimit first runs eligibility checks and returns a failed BonusLimit on the first
 * failure. Otherwise it sums per-item caps, scales them by MaximumBonusPercent, keeps the minimum
 * cash payment, caps by the guest's balance and rounds to two places.
 */
using System;
using System.Linq;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core
{
	public class BonusLimitCalculator
	{
		readonly Organization organization;

		public BonusLimitCalculator(Organization organization)
		{
			this.organization = organization;
		}

		public BonusLimit CalculateLimit(Guest guest, OrderBonusParameters order)
		{
			var result = IsAllowedForPayment(guest, order);
			if (result != BonusLimitResult.Ok)
			{
				return BonusLimit.Fail(result);
			}

			// Example: one item priced 1000 with no cash discount and MaxBonusPaymentRelative 0.5
			// gives 500. MaximumBonusPercent 0.3 makes that 150, MinimumCashPayment 100 gives
			// min(900, 150) = 150, a balance of 120 caps it to 120, and the percent is then 120 /
			// 1000 = 0.12.
			var maxBonusPaymentSum = order.Items.Sum(item => MaxBonusPaymentAbsolute(item))*organization.MaximumBonusPercent;

			maxBonusPaymentSum = ApplyMinimumPaymentRule(order, maxBonusPaymentSum);

			maxBonusPaymentSum = Math.Min(maxBonusPaymentSum, guest.BonusBalance);

			maxBonusPaymentSum = Math.Round(maxBonusPaymentSum, 2);
			return BonusLimit.CreateByAbsolute(order.Items.Sum(i=>i.Price), maxBonusPaymentSum);
		}

		static decimal MaxBonusPaymentAbsolute(ItemBonusParameter parameter)
		{
			return  parameter.MaxBonusPaymentRelative * (parameter.Price - parameter.CashDiscount);
		}

		public decimal CalculatePercentLimit(Guest guest, OrderBonusParameters order)
		{
			return CalculateLimit(guest, order).Percent;
		}

		private decimal ApplyMinimumPaymentRule(OrderBonusParameters order, decimal maxBonusPaymentSum)
		{
			maxBonusPaymentSum = Math.Min(order.Items.Sum(i=>i.Price) - organization.MinimumCashPayment, maxBonusPaymentSum);
			return maxBonusPaymentSum;
		}


		/// <summary>
		/// Checks run in this order and the first failure wins, so a zero balance reports
		/// InsufficientFunds even though the local payment threshold would also fail.
		/// </summary>
		private BonusLimitResult IsAllowedForPayment(Guest guest, OrderBonusParameters orderState)
		{
			if (guest.BonusBalance <= 0)
			{
				return BonusLimitResult.InsufficientFunds;
			}
			if (guest.BonusBalance < organization.MinimumLocalPaymentBonusThreshold)
			{
				return BonusLimitResult.InsufficientFundsForOfflinePayment;
			}
			if (!organization.AllowPaymentWithoutPhoto && !guest.HasPhoto)
			{
				return BonusLimitResult.GuestHasNoPhoto;
			}
			if (!organization.AllowPayWithBonusesOnCashDiscount)
			{
				if (orderState.Items.Any(i => i.CashDiscount > 0))
				{
					return BonusLimitResult.HasCashDiscont;
				}
			}
			if (organization.IsDataOverdue(guest))
			{
				return BonusLimitResult.GuestInfoIsOutOfDate;
			}
			return BonusLimitResult.Ok;
		}
	}
}
