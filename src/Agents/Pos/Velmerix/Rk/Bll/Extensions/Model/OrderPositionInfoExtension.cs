/*
 * Converts order positions into POS API order items and sums their after-discount amounts. Missing
 * optional amounts become zero, and a blank legal entity Guid becomes null.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using global::Pos.Api.v2.Contracts;

    using OrderItem = global::Pos.Api.v2.Contracts.OrderItem;

    public static class OrderPositionInfoExtension
    {
        /// <summary>
        /// A null position gives a null item, which ToOrderItems keeps in its list.
        /// </summary>
        private static OrderItem ToOrderItem(this OrderPositionInfo value)
        {
            if (value == null) return null;

            var ot = new OrderItem
                     {
                         Sum = value.Amount, 
                         SumAfterDiscount = value.AfterDiscountAmount ?? Decimal.Zero,
                         Amount = Convert.ToDouble(value.Quantity),
                         Discount = value.DiscountAmount.GetValueOrDefault(), 
                         Extracharge = value.ExtraChargeAmount ?? Decimal.Zero,
                         ProductCode = value.ProductCode, 
                         ProductName = value.ProductName,
                         ProductCategory = value.ProductCategory,
                         LegalEntityCode = String.IsNullOrWhiteSpace(value.FrGuid)
                             ? (Guid?)null
                             : new Guid(value.FrGuid)
                     };
            return ot;
        }

        public static IList<OrderItem> ToOrderItems(this IEnumerable<OrderPositionInfo> values)
        {
            // The collection is enumerated once by Any and again by Select, so it should be a
            // materialized collection.
            if (values.Any() == false) return new List<OrderItem>();

            return values.Select(opi => opi.ToOrderItem()).ToList();
        }

        public static Decimal GetAfterDiscountAmountSum(this IEnumerable<OrderPositionInfo> values)
        {
            if (values.Any() == false) return Decimal.Zero;

            // Math.Round uses banker's rounding by default: 3.335 + 1.000 = 4.335 rounds to 4.34,
            // while 4.325 rounds to 4.32.
            return Math.Round(values.Sum(opi => opi.AfterDiscountAmount ?? Decimal.Zero), 2);
        }
    }
}
