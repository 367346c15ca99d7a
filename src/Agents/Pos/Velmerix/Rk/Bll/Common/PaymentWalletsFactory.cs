/*
 * Turns a cheque's payments into wallet payments. When the cheque also carries a bonus-as-discount
 * entry, its amount is moved into the "bonus" wallet, capped by the bonus payment limit from the
 * check-in result.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Helpers;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
    public static class PaymentWalletsFactory
    {
        public static IList<WalletPayment> GetPaymentWallets(ChequeData chequeData, CheckinResult checkInResult, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            var wallets = chequeData.Payments.ToWalletPayments(ffMode, tsMode);
            // SingleOrDefault throws if more than one discount qualifies as bonus-as-discount.
            var bonusAsDiscount = chequeData.Discounts.SingleOrDefault(BonusAsDiscountHelper.IsBonusAsDiscount);
            if (bonusAsDiscount == null)
                return wallets;

            // The discount amount is negated before capping, so -150 with a limit of 100 adds 100.
            // A non-negative discount or a zero limit gives an amount of 0 or less, and the
            // wallets are returned unchanged.
            var amount = System.Math.Min(-bonusAsDiscount.Amount, checkInResult.GetPaymentLimit("bonus"));
            if (amount <= 0)
                return wallets;

            // Matching is case-insensitive, so "Bonus" counts. Two matching wallets make
            // SingleOrDefault throw.
            var bonus = wallets.SingleOrDefault(wp => string.Equals(wp.WalletCode, "bonus", System.StringComparison.OrdinalIgnoreCase));
            if (bonus == null)
            {
                // When there is no existing bonus wallet, one is created with a sum of zero and
                // appended, so the bonus is still reported.
                bonus = new WalletPayment { WalletCode = "bonus" };
                wallets.Add(bonus);
            }

            bonus.Sum += amount;
            return wallets;
        }
    }
}
