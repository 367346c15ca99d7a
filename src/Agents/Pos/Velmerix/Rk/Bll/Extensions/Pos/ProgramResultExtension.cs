/*
 * Flattens loyalty program results into applied discounts and totals the discount sums of their
 * operations.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Pos.Api.v2.Contracts;

    public static class ProgramResultExtension
    {
        /// <summary>
        /// Keeps program order and then operation order, and tags each discount with its program's
        /// id; a null sequence gives an empty array.
        /// </summary>
        public static AppliedDiscount[] ToAppliedDiscountList(
            this IEnumerable<LoyaltyProgramResult> value)
        {
            if (value == null)
            {
                return new AppliedDiscount[0];
            }

            var result = new List<AppliedDiscount>();

            foreach (var programResult in value)
            {
                result.AddRange(programResult.Operations.Select(operation => operation.ToAppliedDiscount(programResult.ProgramId)));
            }

            return result.ToArray();
        }

        /// <summary>
        /// Null or empty operations give zero instead of failing, which lets ToWalletPayment add up
        /// programs without checking each one.
        /// </summary>
        public static decimal GetOperationsTotalDiscountAmount(this LoyaltyProgramResult value)
        {
            if (value?.Operations == null)
            {
                return decimal.Zero;
            }

            if (!value.Operations.Any())
            {
                return decimal.Zero;
            }

            return value.Operations.Sum(o => o.DiscountSum);
        }
    }
}
