/*
 * Maps the model's payment records to POS API wallet payments and wallet refunds, carrying the
 * legal entity code parsed from each payment's FrCode.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Model
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using global::Pos.Api.v2.Contracts;

    public static class PaymentInfoExtension
    {
        public static WalletPayment ToWalletPayment(this PaymentInfo value)
        {
            if (value == null) return null;

            var wp = new WalletPayment
                     {
                         WalletCode = value.WalletCode, 
                         Sum = value.Amount,
                         LegalEntityCode = new Guid(value.FrCode)
                     };
            return wp;
        }

        public static WalletPayment[] ToWalletPayments(this IEnumerable<PaymentInfo> values)
        {
            // An empty input gives an empty array, and each element is mapped one to one, in
            // order.
            if (values.Any() == false) return new WalletPayment[] { };

            return values.Select(pi => pi.ToWalletPayment()).ToArray();
        }

        public static WalletRefund ToWalletRefund2Fr(this PaymentInfo value)
        {
            if (value == null) return null;

            var wr = new WalletRefund
            {
                WalletCode = value.WalletCode,
                Sum = value.Amount,
                LegalEntityCode = new Guid(value.FrCode)
            };
            return wr;
        }

        public static IList<WalletRefund> ToWalletRefunds2Fr(this IEnumerable<PaymentInfo> values)
        {
            // An empty input yields a new empty list.
            if (values.Any() == false) return new List<WalletRefund>();

            return values.Select(pi => pi.ToWalletRefund2Fr()).ToList();
        }
    }
}
