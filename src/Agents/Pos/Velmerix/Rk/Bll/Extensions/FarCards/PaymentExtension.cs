/*
 * Maps POS payments to wallet operations and fiscal currency GUIDs by comparing the payment Id
 * with currency GUIDs from the fast-food and table-service settings. Some methods parse Id into a
 * Guid, which throws for a null or non-GUID string. Others compare Id as text with GUIDs in "B"
 * format, which wraps them in braces. The fiscal mapping sends first-set table-service currencies
 * to FiscalCalcCurrencyGuid1 and second-set ones to FiscalCalcCurrencyGuid2.
 */
using System;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    public static class PaymentExtension
    {
        /// <summary>
        /// Returns null unless the Id matches a bonus or payment-card currency, so only wallet
        /// currencies become payments; Sum is taken from Amount.
        /// </summary>
        public static WalletPayment ToWalletPayment(this Payment value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            if (value == null)
                return null;

            var walletCode = ToWalletCode(new Guid(value.Id), ffMode, tsMode);
            if (!string.IsNullOrWhiteSpace(walletCode))
                return new WalletPayment
                {
                    WalletCode = walletCode,
                    Sum = value.Amount
                };

            return null;
        }

        /// <summary>
        /// Same mapping as ToWalletPayment, but it builds a refund.
        /// </summary>
        public static WalletRefund ToWalletRefund(this Payment value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            if (value == null)
                return null;

            var walletCode = ToWalletCode(new Guid(value.Id), ffMode, tsMode);
            if (!string.IsNullOrWhiteSpace(walletCode))
                return new WalletRefund
                {
                    WalletCode = walletCode,
                    Sum = value.Amount
                };

            return null;
        }

        public static bool IsSolvonorBonus(this Payment value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            if (value == null)
                return false;
            // Parsing accepts the Id with or without braces, unlike the text comparisons further
            // down.
            var payGuid = new Guid(value.Id);
            return ffMode.BonusCurrency.Guid.Equals(payGuid) || tsMode.BonusCurrency.Guid.Equals(payGuid);
        }

        public static bool IsSolvonorPayment(this Payment value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            if (value == null)
                return false;
            var payGuid = new Guid(value.Id);
            return ffMode.PaymentCardCurrency.Guid.Equals(payGuid) || tsMode.PaymentCardCurrency.Guid.Equals(payGuid);
        }

        /// <summary>
        /// Bonus currencies are checked before payment-card ones, so a GUID set up as both maps to
        /// "bonus".
        /// </summary>
        private static string ToWalletCode(this Guid value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            if (value.Equals(Guid.Empty))
                return string.Empty;
            if (value.Equals(ffMode.BonusCurrency.Guid) || value.Equals(tsMode.BonusCurrency.Guid))
                return "bonus";
            if (value.Equals(tsMode.PaymentCardCurrency.Guid) ||
                value.Equals(ffMode.PaymentCardCurrency.Guid))
                return "paymentCard";
            return string.Empty;
        }

        /// <summary>
        /// Checks all six table-service currencies (both variants of bonus, discount and payment
        /// card) but none of the fast-food ones; a null tsMode throws.
        /// </summary>
        public static bool IsAnySolvonorPrepay(this Payment value, TableServiceModeInfo tsMode)
        {
            if (value == null)
                return false;
            if (tsMode == null)
                throw new ArgumentException("Table service settings is absent!", nameof(tsMode));

            // The comparison ignores case, but the Id must include the braces produced by "B"
            // formatting to match.
            return
                string.Equals(
                    value.Id,
                    tsMode.BonusCurrency.Guid.ToString("B"),
                    StringComparison.OrdinalIgnoreCase) ||
                string.Equals(
                    value.Id,
                    tsMode.BonusCurrency2.Guid.ToString("B"),
                    StringComparison.OrdinalIgnoreCase) ||
                string.Equals(
                    value.Id,
                    tsMode.DiscountCurrency.Guid.ToString("B"),
                    StringComparison.OrdinalIgnoreCase) ||
                string.Equals(
                    value.Id,
                    tsMode.DiscountCurrency2.Guid.ToString("B"),
                    StringComparison.OrdinalIgnoreCase) ||
                string.Equals(
                    value.Id,
                    tsMode.PaymentCardCurrency.Guid.ToString("B"),
                    StringComparison.OrdinalIgnoreCase) ||
                string.Equals(
                    value.Id,
                    tsMode.PaymentCardCurrency2.Guid.ToString("B"),
                    StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// The first set wins: the second set is tried only when ToFr1Guid finds no match, and null
        /// comes back when neither does.
        /// </summary>
        public static string ToFrGuid(this Payment value, RkAppSettings settings)
        {
            if (value == null)
                return null;
            if (settings == null)
                throw new ArgumentException("Settings is absent!", nameof(settings));
            return value.ToFr1Guid(settings) ?? value.ToFr2Guid(settings);
        }

        /// <summary>
        /// Does not check its own arguments; ToFrGuid checks settings before calling it.
        /// </summary>
        public static string ToFr1Guid(this Payment value, RkAppSettings settings)
        {
            if (string.Equals(settings.TsMode.BonusCurrency.Guid.ToString("B"), value.Id,
                              StringComparison.OrdinalIgnoreCase)
                ||
                string.Equals(settings.TsMode.DiscountCurrency.Guid.ToString("B"), value.Id,
                              StringComparison.OrdinalIgnoreCase)
                ||
                string.Equals(settings.TsMode.PaymentCardCurrency.Guid.ToString("B"), value.Id,
                              StringComparison.OrdinalIgnoreCase))
                return settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B");
            return null;
        }

        /// <summary>
        /// For example, a payment whose Id equals TsMode.DiscountCurrency2 in brace form gets
        /// FiscalCalcCurrencyGuid2, also in brace form.
        /// </summary>
        public static string ToFr2Guid(this Payment value, RkAppSettings settings)
        {
            if (string.Equals(settings.TsMode.BonusCurrency2.Guid.ToString("B"), value.Id,
                              StringComparison.OrdinalIgnoreCase)
                ||
                string.Equals(settings.TsMode.DiscountCurrency2.Guid.ToString("B"), value.Id,
                              StringComparison.OrdinalIgnoreCase)
                ||
                string.Equals(settings.TsMode.PaymentCardCurrency2.Guid.ToString("B"), value.Id,
                              StringComparison.OrdinalIgnoreCase))
                return settings.Rkeeper.FiscalCalcCurrencyGuid2.ToString("B");
            return null;
        }
    }
}
