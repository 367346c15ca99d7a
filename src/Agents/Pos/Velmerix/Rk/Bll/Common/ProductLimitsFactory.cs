/*
 * Computes per-product caps on discount and bonus payment for a cheque. Lines become positions,
 * positions with a positive sum after discount are grouped by product code, and each group's cap
 * is its total sum minus a minimum price. That minimum comes from stored price limits, summed over
 * the group's lines and their child lines. Exclusion lists from settings then zero a cap, and the
 * result is mapped to API limits flagged as full-amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Line = Agents.Pos.Velmerix.Rk.Dto.FarCards.Line;
using ProductLimit = Pos.Api.v2.Contracts.ProductLimit;

namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
	public class ProductLimitsFactory
	{
		private readonly RkAppSettings settings;
		private readonly IPriceLimitsRepository repoPriceLimits;
		private readonly OrderLinesConverter orderLinesConverter;

		public ProductLimitsFactory(IPriceLimitsRepository repoPriceLimits, RkAppSettings settings, OrderLinesConverter orderLinesConverter)
		{
			this.settings = settings;
			this.orderLinesConverter = orderLinesConverter;
			this.repoPriceLimits = repoPriceLimits;
		}

		public IList<ProductLimit> GetProductLimits(IList<Line> chequeLines)
		{
			IList<CalcPosition> calcPositions = orderLinesConverter.ToCalcPositions(chequeLines);
			IList<CalcLimit> calcLimits = CreateCalcLimits(calcPositions);

			// Must run before the exclusion passes, because it overwrites both caps and would undo
			// their zeroing.
			calcLimits = CalcLimits(calcLimits, chequeLines);

			// A product found in both lists ends with both caps at 0.
			ProcessExcludedItems(calcLimits, settings.Exceptions.WithoutDiscountList, cl => { cl.MaxDiscount = 0; });
			ProcessExcludedItems(calcLimits, settings.Exceptions.WithoutBonusList, cl => { cl.MaxBonus = 0; });

			return ToProductLimits(calcLimits);
		}

		/// <summary>
		/// Lines with a zero or negative sum get no limit at all. Both caps start at the full sum
		/// and are replaced in CalcLimits.
		/// </summary>
		private IList<CalcLimit> CreateCalcLimits(IList<CalcPosition> positions)
		{
			return positions.Where(p => p.OrderItem.SumAfterDiscount > 0.0m)
				.GroupBy(calcPosition => calcPosition.OrderItem.ProductCode, calcPosition => calcPosition,
					(productCode, groupItems) => new CalcLimit
					{
						ProductCode = productCode,
						TotalItemCount = groupItems.Count(),
						TotalQuantity = groupItems.Sum(gi => Convert.ToDecimal(gi.OrderItem.Amount)),
						TotalAmount = groupItems.Sum(gi => gi.OrderItem.SumAfterDiscount),
						MaxDiscount = groupItems.Sum(gi => gi.OrderItem.SumAfterDiscount),
						MaxBonus = groupItems.Sum(gi => gi.OrderItem.SumAfterDiscount),
						calcPositions = groupItems.ToList()
					})
				.ToList();
		}

		private IList<CalcLimit> CalcLimits(IList<CalcLimit> calcLimits, IList<Line> chequeLines)
		{
			foreach (CalcLimit calcLimit in calcLimits)
			{
				// For example, a total of 300.00 with a summed minimum of 250.00 gives 50.00 for
				// both caps. A minimum of 320.00 gives -20.00, which is clamped to 0.
				decimal minPrice = calcLimit.calcPositions.Sum(cp => GetPriceLimitAmount(cp.Line, chequeLines));
				calcLimit.MaxBonus = calcLimit.TotalAmount - minPrice;
				if (calcLimit.MaxBonus < 0)
				{
					calcLimit.MaxBonus = 0;
				}
				calcLimit.MaxDiscount = calcLimit.TotalAmount - minPrice;
				if (calcLimit.MaxDiscount < 0)
				{
					calcLimit.MaxDiscount = 0;
				}
			}

			return calcLimits;
		}

		/// <summary>
		/// Recursive: a line adds its own minimum only when its Amount is positive and a price
		/// limit is stored for its Id. The child lines from GetChildLines are always added,
		/// whatever the parent's amount.
		/// </summary>
		private decimal GetPriceLimitAmount(Line line, IList<Line> lines)
		{
			decimal result = 0;
			if (line.Amount > 0)
			{
				//получение по ИД лоайнта, в которой хранится ГУИД лайн позиции из спиcка пробитых позиций
				PriceLimitInfo priceLimitInfo = repoPriceLimits.GetByGuid(line.Id);

				if (priceLimitInfo != null)
				{
					// A non-percent limit is a unit price times quantity, for example 12.50 × 3 =
					// 37.50. A percent limit is a share of the line amount, so 40 of 99.99 gives
					// 39.996, rounded to 40.00.
					if (!priceLimitInfo.IsModifierPercent())
					{
						result = Math.Round(priceLimitInfo.MinPrice * line.Quantity, 2, MidpointRounding.AwayFromZero);
					}
					else
					{
						result = Math.Round((line.Amount * priceLimitInfo.MinPrice) / 100.0m, 2, MidpointRounding.AwayFromZero);
					}

					// A negative result counts as no minimum.
					if (result < 0)
					{
						result = 0;
					}
				}
			}


			result += line.GetChildLines(lines).Sum(l => GetPriceLimitAmount(l, lines));

			return result;
		}

		private IList<ProductLimit> ToProductLimits(IList<CalcLimit> limits)
		{
			return limits.Select(l => new ProductLimit
			{
				ProductCode = l.ProductCode,
				IsFullAmountLimit = true,
				MaxDiscount = l.MaxDiscount,
				MaxBonusPayment = l.MaxBonus
			}).ToList();
		}

		private void ProcessExcludedItems(IEnumerable<CalcLimit> sourceList, IEnumerable<SettingExtItem> excludeList, Action<CalcLimit> action)
		{
			if (action == null)
			{
				throw new ArgumentNullException(nameof(action));
			}

			foreach (CalcLimit calcLimit in sourceList)
			{
				// Only the first grouped position's line Id is compared with each excluded GUID,
				// formatted in braced "B" form and matched ignoring case.
				if (excludeList.Any(sei => string.Equals(sei.Guid.ToString("B"), calcLimit.calcPositions.ElementAt(0).Line.Id, StringComparison.InvariantCultureIgnoreCase)))
				{
					action(calcLimit);
				}
			}
		}
	}
}
