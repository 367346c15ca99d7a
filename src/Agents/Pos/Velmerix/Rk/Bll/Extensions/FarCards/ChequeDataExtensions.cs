/*
 * Turns a FarCards cheque and its cheque data into an order record and wallet refunds, and derives
 * bonus sums, prepay and waiter facts from it. ToOrderInfo copies the identifiers from ChequeData
 * and serializes the whole cheque to UTF-8 XML. ToWalletRefunds and GetSumForBonus pass the mode
 * settings on to the payments, discounts and lines collections' own extension methods and combine
 * their results. HasPrepayDish and GetWaiterName only answer for single-item cases.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Agents.Pos.Velmerix.Rk.Bll.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Bll.Xml;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using global::Pos.Api.v2.Contracts;

    using Cheque = Agents.Pos.Velmerix.Rk.Dto.FarCards.Cheque;

    public static class ChequeDataExtensions
    {
        public static OrderInfo ToOrderInfo(this Cheque cheque, ChequeStateEnum state)
        {
            var chequeData = cheque.ChequeData;
            // Without cheque data there are no order identifiers, so the caller gets null instead
            // of a half-filled OrderInfo.
            if (chequeData == null) return null;

            var oi = new OrderInfo
                     {
                         Guid = chequeData.OrderGuid, 
                         Number = chequeData.OrderNumber, 
                         State = state,
                         CheckGuid = chequeData.ChequeGuid,
                         OrderXml = XmlSerializerHelper.Current.SerializeToXml(cheque, Encoding.UTF8)
                     };
            return oi;
        }

        public static IList<WalletRefund> ToWalletRefunds(
            this ChequeData value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            // A null cheque yields an empty list, not null, so callers can enumerate the result
            // directly.
            if (value == null) return new List<WalletRefund>();
            if (value.Payments == null && value.Discounts == null) return new List<WalletRefund>();

            var result = new List<WalletRefund>();
            // Refunds built from payments come first, then those from discounts; discounts without
            // a wallet code are dropped by DiscountsExtension.
            result.AddRange(value.Payments.ToWalletRefunds(ffMode, tsMode));
            result.AddRange(value.Discounts.ToWalletRefunds());

            return result;
        }

        public static Decimal GetSumForBonus(
            this ChequeData value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (value == null) return Decimal.Zero;

            var sumForBonusWoBonus = value.Lines.GetSumForBonusWoBonus(ffMode, tsMode, bonusAsDiscount);

            // The lines' bonus base is reduced by the bonus amount already paid through payments,
            // e.g. a base of 1000.00 with 150.00 paid gives 850.00.
            return sumForBonusWoBonus - value.Payments.GetSolvonorBonusAmount(ffMode, tsMode);
        }

        public static Boolean HasPrepayDish(this ChequeData value, RkAppSettings settings)
        {
            if (settings == null) throw new ArgumentNullException("settings", "Application settings is absent!");
            if (value == null) return false;
            // A prepay cheque has at most one payment and exactly one line; anything else is
            // rejected before the line id is parsed.
            if (value.Payments.Count > 1) return false;
            if (value.Lines.Count != 1) return false;

            // Only the braced "B" format parses; any other id gives false instead of throwing.
            return Guid.TryParseExact(value.Lines.Single().Id, "B", out var lineGuid)
                   && lineGuid == settings.Rkeeper.PrepayDish.Guid;
        }

        /// <summary>
        /// Получает имя официанта.
        /// </summary>
        public static String GetWaiterName(this ChequeData value)
        {
            // A null cheque, null Persons, no persons or several persons all make the comparison
            // with 1 fail, so the name is read only when exactly one person is present.
            if (value?.Persons?.Count != 1) return null;

            return value.Persons.Single().Name;
        }

    }
}
