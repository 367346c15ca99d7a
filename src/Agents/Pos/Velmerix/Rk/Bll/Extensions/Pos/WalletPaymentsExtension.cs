/*
 * Compares two sets of wallet payments by matching entries on wallet code, and in the 2Fr variant
 * also on legal entity code, and converts wallet payments back to the model's payment records for
 * an order. Matching ignores position, and both comparisons stop at the first difference.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using global::Pos.Api.v2.Contracts;

    /// <summary>
    /// Представляет функциональность расширения <see cref="IEnumerable{WalletPayment}"/>.
    /// </summary>
    public static class WalletPaymentsExtension
    {
        /// <summary>
        /// Получает равенство <see cref="IEnumerable{WalletPayment}"/>.
        /// </summary>
        /// <param name="values"><see cref="IEnumerable{WalletPayment}"/> в котором осуществляется проверка на равенство.</param>
        /// <param name="vsValues"><see cref="IEnumerable{WalletPayment}"/> с которым осуществляется сравнение.</param>
        /// <returns>Флаг, равенство <see cref="IEnumerable{WalletPayment}"/>.</returns>
        public static bool IsEqual(this IEnumerable<WalletPayment> values, IEnumerable<WalletPayment> vsValues)
        {
            // Two empty collections are reported as not equal, as is one empty against one
            // non-empty.
            if (values.Any() is false || vsValues.Any() is false) return false;
            // Equal counts are needed because only entries of values are looked up in vsValues, so
            // extra entries in vsValues would otherwise go unnoticed.
            if (values.Count() != vsValues.Count()) return false;

            var isEqual = false;
            foreach (var walletPayment in values)
            {
                // The first entry with the same wallet code, compared case-insensitively, is used,
                // so duplicate codes in values are all compared with that same entry.
                var vsWalletPayment = vsValues.FirstOrDefault(wp => wp.WalletCode.Equals(walletPayment.WalletCode, StringComparison.OrdinalIgnoreCase));
                // A wallet code missing from vsValues ends the comparison at once with false.
                if (vsWalletPayment is null) return false;

                isEqual = walletPayment.IsEqual(vsWalletPayment);
                if (!isEqual) break;
            }

            // The result is true only when every entry found its match and each per-item IsEqual
            // returned true.
            return isEqual;
        }

        public static bool IsEqual2Fr(this IEnumerable<WalletPayment> values, IEnumerable<WalletPayment> vsValues)
        {
            if (values.Any() is false || vsValues.Any() is false) return false;
            if (values.Count() != vsValues.Count()) return false;

            var isEqual = false;
            foreach (var walletPayment in values)
            {
                // The match also requires an equal LegalEntityCode, so the same wallet under two
                // legal entities is matched separately.
                var vsWalletPayment = vsValues.FirstOrDefault(wp => wp.WalletCode.Equals(walletPayment.WalletCode, StringComparison.OrdinalIgnoreCase) && wp.LegalEntityCode.Equals(walletPayment.LegalEntityCode));
                if (vsWalletPayment is null) return false;

                isEqual = walletPayment.IsEqual2Fr(vsWalletPayment);
                if (!isEqual) break;
            }

            // As in IsEqual, true only when all entries matched and compared equal.
            return isEqual;
        }

        /// <summary>
        /// Преобразует <see cref="IEnumerable{WalletPayment}"/> в <see cref="IList{PaymentInfo}"/>.
        /// </summary>
        /// <param name="values"><see cref="IEnumerable{WalletPayment}"/> в котором осуществляется преобразование.</param>
        /// <param name="orderGuid">Код заказа.</param>
        /// <returns><see cref="IList{PaymentInfo}"/> с платежами.</returns>
        public static IList<Bll.Model.PaymentInfo> ToPaymentInfos2Fr(this IEnumerable<WalletPayment> values, string orderGuid)
        {
            // An empty input yields a new empty list.
            if (values.Any() is false) return new List<Bll.Model.PaymentInfo>();

            // Each payment is converted with the same orderGuid, keeping the input order.
            return values.Select(wp => wp.ToPaymentInfo2Fr(orderGuid)).ToList();
        }
    }
}
