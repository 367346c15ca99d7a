namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Model
{
    using System.Collections.Generic;

    using Agents.Pos.Velmerix.Rk.Bll.Model;

    using global::Pos.Api.v2.Contracts;

    /// <summary>
    /// Представляет функциональность расширения <see cref="PushDiscountTaskInfo"/>.
    /// </summary>
    public static class PushDiscountTaskInfoExtension
    {
        /// <summary>
        /// Выполняет приведение <see cref="PushDiscountTaskInfo"/> к <see cref="IList{WalletPayment}"/>.
        /// </summary>
        /// <param name="value"><see cref="PushDiscountTaskInfo"/> выполняющий приведение.</param>
        /// <returns><see cref="IList{WalletPayment}"/> результат приведения.</returns>
        public static IList<WalletPayment> ToWalletPayments(this PushDiscountTaskInfo value)
        {
            // Never returns null. A task gives exactly one "discount" wallet entry carrying its
            // discount amount.
            if (value is null) return new List<WalletPayment>();

            var result = new List<WalletPayment>();
            result.Add(new WalletPayment
                       {
                           WalletCode = "discount",
                           Sum = value.DiscountAmount
                       });

            return result;
        }
    }
}
