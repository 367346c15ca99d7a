/*
 * Rounds decimal money sums half away from zero. It rounds first to a number of decimal places,
 * then to a multiple of a minimum denomination, and also checks and floors sums against such
 * steps.
 */
namespace Agents.Pos.Velmerix.Bll.Helpers
{
    using System;

    public static class MoneyHelper
    {
        /// <summary>
        /// Rounding to decimals below -28 is rejected, since that would need a step of 10^29 or
        /// more.
        /// </summary>
        private const int MinDecimals = -28;

        public static decimal MoneyRound(this decimal sum, int decimals, decimal minimumDenomination)
        {
            if (minimumDenomination < 0)
            {
                throw new ArgumentOutOfRangeException(nameof(minimumDenomination), minimumDenomination, "minimumDenomination must be nonnegative");
            }

            // Negative decimals become a step: -1 turns into 10, so 1234.5 has remainder 4.5,
            // which is below 5, and gives 1230. Then, with denomination 0.05, 12.37 has remainder
            // 0.02, below 0.025, and gives 12.35.
            var decimalSum = decimals >= 0 ? Math.Round(sum, decimals, MidpointRounding.AwayFromZero) : Round(sum, decimals);
            return minimumDenomination == decimal.Zero ? decimalSum : Round(decimalSum, minimumDenomination);
        }

        private static decimal Round(decimal value, int decimals)
        {
            if (decimals < MinDecimals)
            {
                throw new ArgumentOutOfRangeException(nameof(decimals), decimals, "decimals too small");
            }

            return Round(value, (decimal)Math.Pow(10, -decimals));
        }

        private static decimal Round(decimal value, decimal minimumDenomination)
        {
            // Negative values are rounded as their absolute value and negated back, so -12.38
            // gives the mirror of 12.38.
            if (value < 0)
            {
                return -Round(-value, minimumDenomination);
            }

            var remainder = value % minimumDenomination;
            return minimumDenomination / 2 <= remainder
                ? value - remainder + minimumDenomination
                : value - remainder;
        }

        public static bool IsValidMoneySum(this decimal sum)
        {
            // True only if the sum has no nonzero digits past the second decimal place: 1.50
            // passes, 1.505 fails.
            return sum % 0.01m == decimal.Zero;
        }

        /// <summary>
        /// Rounds down to the denomination. For 12.38 with 0.05, rounding gives 12.40, which is
        /// above 12.38, so one step is subtracted to give 12.35.
        /// </summary>
        public static decimal RoundToMinimumDenomination(this decimal sum, decimal minimumDenomination)
        {
            var roundedToCeiling = MoneyRound(sum, 2, minimumDenomination);
            return roundedToCeiling > sum ? roundedToCeiling - minimumDenomination : roundedToCeiling;
        }
    }
}
