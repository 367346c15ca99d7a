/*
 * Classifies one FarCards cheque discount and turns it into a wallet refund or payment. The
 * discount id is turned into a Guid and compared with the configured mode discounts or checked by
 * BonusAsDiscountHelper. ToWalletCode maps bonus-as-discount Guids to the "bonus" wallet and all
 * other Guids to an empty string, and the conversions return null for that empty code.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;

    using Agents.Pos.Velmerix.Rk.Bll.Helpers;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using global::Pos.Api.v2.Contracts;

    /// <summary>
    /// Представляет функциональность расширения <see cref="Discount"/>.
    /// </summary>
    public static class DiscountExtension
    {
        public static Boolean IsSolvonorDiscount(this Discount value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            if (value == null) return false;

            // The Guid constructor throws on an id that is not a Guid, so every discount passed
            // here needs a valid id.
            var discount = new Guid(value.Id);
            var solvonorDiscount = ffMode.Discount.Guid.Equals(discount) 
                || tsMode.DiscountCurrency.Guid.Equals(discount) 
                || tsMode.DiscountAfterPrecheque.Guid.Equals(discount)
                || BonusAsDiscountHelper.IsBonusAsDiscount(discount);

            // A matching discount with a zero amount does not count.
            return solvonorDiscount && value.Amount != Decimal.Zero;
        }

        public static WalletRefund ToWalletRefund(this Discount value)
        {
            if (value == null) return null;

            var walletCode = new Guid(value.Id).ToWalletCode();
            if (!String.IsNullOrWhiteSpace(walletCode))
            {
                var result = new WalletRefund
                             {
                                 WalletCode = walletCode, 
                                 Sum = value.Amount * -1.0M
                             };
                return result;
            }

            return null;
        }

        public static WalletPayment ToWalletPayment(this Discount value)
        {
            if (value == null) return null;

            var walletCode = new Guid(value.Id).ToWalletCode();
            if (!String.IsNullOrWhiteSpace(walletCode))
            {
                var result = new WalletPayment
                             {
                                 WalletCode = walletCode, 
                                 Sum = value.Amount * -1.0M
                             };
                return result;
            }

            return null;
        }

        /// <summary>
        /// Only bonus-as-discount Guids have a wallet; the empty string tells both conversions to
        /// return null.
        /// </summary>
        private static String ToWalletCode(this Guid value)
        {
            if (BonusAsDiscountHelper.IsBonusAsDiscount(value)) return "bonus";

            return String.Empty;
        }
    }
}
