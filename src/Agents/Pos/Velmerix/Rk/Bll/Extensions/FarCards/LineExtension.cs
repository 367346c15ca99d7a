/*
 * Extension methods on one order Line: they convert it to a cancelled-order item, find its child
 * lines and work out its money figures. A line is a child when its type is "modify" or it names a
 * Parent. The discount entries in LineDiscounts are split into cashbox and Solvonor parts by
 * IsSolvonorDiscount, and extracharge entries are summed on their own. LinesExtension builds its
 * order totals from these per-line figures.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;
using Convert = System.Convert;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    public static class LineExtension
    {
        /// <summary>
        /// Returns null when LineType is blank, so the list conversion drops untyped lines; the
        /// decimal Quantity is converted to double.
        /// </summary>
        public static CancelledOrderItem ToCancelledOrderItem(this Line value)
        {
            if (value == null)
                return null;
            if (string.IsNullOrWhiteSpace(value.LineType))
                return null;

            return new CancelledOrderItem
            {
                ProductCode = value.Code,
                Amount = Convert.ToDouble(value.Quantity)
            };
        }

        /// <summary>
        /// Matches Parent against this line's Uni with plain ==, so the match is case-sensitive,
        /// while IsParent ignores case.
        /// </summary>
        public static IList<Line> GetChildLines(this Line value, IList<Line> lines)
        {
            if (value == null)
                return new List<Line>();

            return lines
                .Where(l => l.Parent == value.Uni)
                .ToList();
        }

        /// <summary>
        /// Sums only entries that are discounts and not Solvonor discounts; GetSolvonorDiscount
        /// takes the rest of the discounts, so between them each discount entry is counted once.
        /// </summary>
        public static decimal GetCashboxDiscount(this Line value, FastFoodModeInfo ffMode,
            TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (value == null)
                return decimal.Zero;

            return value.LineDiscounts.Where(ld => !ld.IsSolvonorDiscount(ffMode, tsMode, bonusAsDiscount) &&
                                                   ld.IsDiscount())
                .Sum(ld => ld.Amount);
        }

        public static decimal GetSolvonorDiscount(this Line value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode,
            BonusAsDiscountInfo bonusAsDiscount)
        {
            if (value == null)
                return decimal.Zero;

            return value.LineDiscounts.Where(ld => ld.IsDiscount() && ld.IsSolvonorDiscount(ffMode, tsMode, bonusAsDiscount))
                .Sum(ld => ld.Amount);
        }

        /// <summary>
        /// For a child line, any amount above its source amount is added as extracharge. A modifier
        /// with Price 2, Quantity 3 (source 6) and Amount 8 adds 2; with Amount 5 it adds nothing.
        /// </summary>
        public static decimal GetCashboxExtracharge(this Line value)
        {
            if (value == null)
                return decimal.Zero;

            var extracharge = value.LineDiscounts.Where(ld => ld.IsExtracharge())
                .Sum(ld => ld.Amount);

            var modifyDiff = IsChild(value) ? value.Amount - GetSourceAmount(value) : decimal.Zero;
            var modiftAmount = modifyDiff > decimal.Zero ? modifyDiff : decimal.Zero;

            return extracharge + modiftAmount;
        }

        // Исходная (начальная) сумма, считается "сырой"
        public static decimal GetSourceAmount(this Line value)
        {
            if (value == null)
                return decimal.Zero;

            // A zero-priced child has no price to multiply, so its raw amount is rebuilt by taking
            // its discount entries out of Amount.
            if (value.Price == decimal.Zero && value.IsChild())
                return value.Amount - value.LineDiscounts.Sum(d => d.Amount);

            return value.Price*value.Quantity;
        }

        /// <summary>
        /// Adding the negative entries as absolute values and subtracting the positive ones gives
        /// Amount minus the sum of all entries. For example, Amount 90 with entries -10 and 5 gives
        /// 90 + 10 - 5 = 95.
        /// </summary>
        public static decimal GetSourceAmount2Fr(this Line value)
        {
            if (value == null)
                return decimal.Zero;

            return value.Amount + Math.Abs(value.LineDiscounts.Where(ld => ld.Amount < decimal.Zero).Sum(ld => ld.Amount))
                - value.LineDiscounts.Where(ld => ld.Amount > decimal.Zero).Sum(ld => ld.Amount);
        }

        /// <summary>
        /// Source amount plus both kinds of discount; extracharges are not included.
        /// </summary>
        public static decimal GetSumForBonusWoBonus(this Line value, FastFoodModeInfo ffMode,
            TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (value == null)
                return decimal.Zero;

            return GetSourceAmount(value) +
                   GetCashboxDiscount(value, ffMode, tsMode, bonusAsDiscount) +
                   GetSolvonorDiscount(value, ffMode, tsMode, bonusAsDiscount);
        }

        public static bool IsChild(this Line value)
        {
            if (value == null)
                return false;

            return string.Equals(value.LineType, "modify", StringComparison.OrdinalIgnoreCase) || !string.IsNullOrWhiteSpace(value.Parent);
        }

        public static bool IsParent(this Line value, IList<Line> lines)
        {
            if (value == null)
                return false;

            return lines.Any(l => string.Equals(l.Parent, value.Uni, StringComparison.OrdinalIgnoreCase));
        }
    }
}
