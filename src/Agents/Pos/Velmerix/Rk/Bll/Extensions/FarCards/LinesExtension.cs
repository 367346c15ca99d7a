/*
 * Order-level totals built from the per-line figures in LineExtension. Each total skips lines
 * whose LineType is "combo" in any case, and returns zero for a null list. Only GetCashboxAmount
 * checks its result, and it throws when that result is negative.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    public static class LinesExtension
    {
        /// <summary>
        /// Null lines and lines with a blank LineType are dropped, so the result can be shorter
        /// than the input.
        /// </summary>
        public static IList<CancelledOrderItem> ToCanceledOrderItems(this IList<Line> values)
        {
            return values.Select(l => l == null ? null : l.ToCancelledOrderItem())
                .Where(coi => coi != null)
                .ToList();
        }

        public static decimal GetSourceAmount(this IList<Line> values)
        {
            if (values == null)
                return decimal.Zero;

            return values.Where(l => !string.Equals(l.LineType, "combo", StringComparison.OrdinalIgnoreCase))
                .Sum(line => line.GetSourceAmount());
        }

        /// <summary>
        /// Adds, for each line, the source amount, the non-Solvonor discounts and the extracharges.
        /// For example, source 100, cashbox discount -20 and extracharge 5 give 85.
        /// </summary>
        public static decimal GetCashboxAmount(this IList<Line> values, FastFoodModeInfo ffMode,
            TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (values == null)
                return decimal.Zero;

            var sum = values.Where(l => !string.Equals(l.LineType, "combo", StringComparison.OrdinalIgnoreCase))
                .Sum(line => line.GetSourceAmount() +
                             line.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount) +
                             line.GetCashboxExtracharge());

            // A negative total is not clamped to zero; the caller gets an
            // InvalidOperationException that carries the value.
            if (sum < decimal.Zero)
                throw new System.InvalidOperationException($"Result sum cannot be less than zero (result = {sum})");

            return sum;
        }

        private static decimal GetCashBoxDiscountAmount(this IList<Line> values, FastFoodModeInfo ffMode,
            TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (values == null)
                return decimal.Zero;
             
            return values.Where(l => !string.Equals(l.LineType, "combo", StringComparison.OrdinalIgnoreCase))
                .Sum(line => line.GetCashboxDiscount(ffMode, tsMode, bonusAsDiscount));
        }

        private static decimal GetSolvonorDiscountAmount(this IList<Line> value, FastFoodModeInfo ffMode,
            TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (value == null)
                return decimal.Zero;

            return value.Where(l => !string.Equals(l.LineType, "combo", StringComparison.OrdinalIgnoreCase))
                .Sum(line => line.GetSolvonorDiscount(ffMode, tsMode, bonusAsDiscount));
        }

        /// <summary>
        /// Unlike GetCashboxAmount, this includes Solvonor discounts and leaves out extracharges.
        /// The three sums are taken separately over the same non-combo lines.
        /// </summary>
        public static decimal GetSumForBonusWoBonus(this IList<Line> values, FastFoodModeInfo ffMode,
            TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (values == null)
                return decimal.Zero;

            return values.GetSourceAmount() +
                   values.GetCashBoxDiscountAmount(ffMode, tsMode, bonusAsDiscount) +
                   values.GetSolvonorDiscountAmount(ffMode, tsMode, bonusAsDiscount);
        }
    }
}
