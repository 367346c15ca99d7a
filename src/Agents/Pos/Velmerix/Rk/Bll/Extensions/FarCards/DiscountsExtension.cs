/*
 * Applies the single-discount check and conversions of DiscountExtension across a collection of
 * discounts, dropping discounts that map to no wallet.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using global::Pos.Api.v2.Contracts;

    /// <summary>
    /// Представляет функциональность расширения <see cref="IEnumerable{Discount}"/>.
    /// </summary>
    public static class DiscountsExtension
    {
        public static Boolean HasSolvonorDiscounts(this IEnumerable<Discount> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            // An empty collection gives false; the check stops at the first match.
            return values.Any(discount => discount.IsSolvonorDiscount(ffMode, tsMode));
        }

        public static IList<WalletRefund> ToWalletRefunds(this IEnumerable<Discount> values)
        {
            // Discounts without a wallet code become null and are filtered out, so the list can be
            // shorter than the input or empty.
            var results = values.Select(d => d.ToWalletRefund()).Where(wr => wr is not null).ToList();

            return results;
        }

        public static IList<WalletPayment> ToWalletPayments(this IEnumerable<Discount> values)
        {
            // Same filtering as for refunds: only bonus-as-discount entries survive.
            var results = values.Select(d => d.ToWalletPayment()).Where(wr => wr is not null).ToList();

            return results;
        }
    }
}
