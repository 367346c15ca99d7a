/*
 * Extension methods that turn order payments into wallet payments or refunds and total or detect
 * bonus and regular payments using the fast-food and table-service mode settings.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    public static class PaymentsExtension
    {
        public static IList<WalletPayment> ToWalletPayments(this IEnumerable<Payment> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
	        // A null sequence gives an empty list, not null.
	        if (values == null)
		        return new List<WalletPayment>();

            // Null entries and payments whose conversion returns null are both dropped, so the
            // list may be shorter than the input.
            return values.Select(v => v == null ? null : v.ToWalletPayment(ffMode, tsMode)).Where(v => v != null).ToList();
        }

        public static IList<WalletRefund> ToWalletRefunds(this IEnumerable<Payment> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
	        if (values == null)
		        return new List<WalletRefund>();

            return values.Select(p => p == null ? null : p.ToWalletRefund(ffMode, tsMode)).Where(wr => wr != null).ToList();
        }

        public static decimal GetSolvonorBonusAmount(this IEnumerable<Payment> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
	        // A null sequence gives zero; otherwise the amounts of matching payments are summed,
	        // and no match also gives zero.
	        if (values == null)
		        return 0;

            return values.Where(p => p.IsSolvonorBonus(ffMode, tsMode)).Sum(p => p.Amount);
        }

        public static decimal GetSolvonorPaymentAmount(this IEnumerable<Payment> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
	        if (values == null)
		        return 0;

            return values.Where(p => p.IsSolvonorPayment(ffMode, tsMode)).Sum(p => p.Amount);
        }

        public static bool HasSolvonorBonuses(this IEnumerable<Payment> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            // Unlike the amount methods, this passes a null sequence to Enumerable.Any, which
            // throws ArgumentNullException; it returns true at the first matching payment.
            return values.Any(payment => payment.IsSolvonorBonus(ffMode, tsMode));
        }

        public static bool HasSolvonorPayments(this IEnumerable<Payment> values, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode)
        {
            return values.Any(payment => payment.IsSolvonorPayment(ffMode, tsMode));
        }
    }
}
