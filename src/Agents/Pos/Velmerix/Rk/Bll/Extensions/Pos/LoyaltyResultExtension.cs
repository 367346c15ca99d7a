/*
 * Converts per-program loyalty discounts into payments under the discount wallet code.
 * ToWalletPayment folds everything into one payment. ToWalletPayments2Fr splits the total by legal
 * entity, looking up each discounted product among the order items.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System.Collections.Generic;
    using System.Linq;

    using global::Pos.Api.v2.Contracts;
    using Rk.Bll.Settings;

    public static class LoyaltyResultExtension
    {
        /// <summary>
        /// Returns null rather than a zero-sum payment when the program list is null or empty.
        /// Otherwise it returns one payment that adds up each program's operation total.
        /// </summary>
        public static WalletPayment ToWalletPayment(this LoyaltyResult value)
        {
            if (value?.ProgramResults == null)
            {
                return null;
            }

            if (!value.ProgramResults.Any())
            {
                return null;
            }

            return new WalletPayment
            {
                WalletCode = "discount",
                Sum = value.ProgramResults.Sum(
                    pr => pr.GetOperationsTotalDiscountAmount())
            };
        }

        /// <summary>
        /// Returns an empty list, never null, when there are no programs or no order items.
        /// Payments appear in the order in which each legal entity is first seen, and operations
        /// under the same entity add up. Discounts A 10 and C 2 under entity X and B 5 under entity
        /// Y give X 12 and Y 5.
        /// </summary>
        public static IList<WalletPayment> ToWalletPayments2Fr(this LoyaltyResult value, OrderItem[] orderItems, RkAppSettings settings)
        {
            if (value?.ProgramResults == null)
            {
                return new List<WalletPayment>();
            }

            if (!value.ProgramResults.Any())
            {
                return new List<WalletPayment>();
            }

            if (!orderItems.Any())
            {
                return new List<WalletPayment>();
            }

            IList<WalletPayment> walletPayments = new List<WalletPayment>();

            // Распределение скидок по юр реквизитам
            foreach (var programResult in value.ProgramResults)
            {
                if (programResult.Operations.Any())
                {
                    foreach (var operation in programResult.Operations)
                    {
                        // Product codes are matched ignoring case, and a duplicate code resolves
                        // to its first order item. First throws InvalidOperationException when a
                        // discounted product has no order item.
                        var orderItem = orderItems.First(oi => string.Equals(oi.ProductCode, operation.ProductCode, System.StringComparison.InvariantCultureIgnoreCase));

                        // Формирование платежа по скидке
                        var item = walletPayments.FirstOrDefault(wp =>
                                wp.LegalEntityCode.Equals(orderItem.LegalEntityCode));

                        if (item == null)
                        {
                            item = new WalletPayment
                            {
                                LegalEntityCode = orderItem.LegalEntityCode,
                                Sum = 0,
                                WalletCode = "discount"
                            };
                            walletPayments.Add(item);
                        }

                        item.Sum += operation.DiscountSum;
                    }
                }
            }

            return walletPayments;
        }
    }
}
