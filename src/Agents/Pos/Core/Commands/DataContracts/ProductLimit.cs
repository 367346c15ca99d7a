/*
 * Mutable record that gives, for one product code, the maximum discount and bonus payment, with a
 * text form and a field-by-field comparison.
 */
namespace Agents.Pos.Core.Commands.DataContracts
{
    public sealed class ProductLimit
    {
        public ProductLimit()
        {
        }

        public string ProductCode { get; set; }
        public decimal MaxDiscount { get; set; }
        public decimal MaxBonusPayment { get; set; }
        public bool IsFullAmountLimit { get; set; }

        public override string ToString()
        {
            return $"ProductCode:[{ProductCode}] MaxDiscount:{MaxDiscount} MaxBonusPayment:{MaxBonusPayment} IsFullAmountLimit:{IsFullAmountLimit}";
        }

        /// <summary>
        /// Returns false at the first of four mismatches, and a null limit throws. ProductCode
        /// compares case-sensitively. Decimal equality ignores trailing zeros, so 10m and 10.00m
        /// match.
        /// </summary>
        public bool IsSimilarTo(ProductLimit limit)
        {
            if (ProductCode != limit.ProductCode)
                return false;

            if (MaxDiscount != limit.MaxDiscount)
                return false;

            if (MaxBonusPayment != limit.MaxBonusPayment)
                return false;

            if (IsFullAmountLimit != limit.IsFullAmountLimit)
                return false;

            return true;
        }
    }
}
