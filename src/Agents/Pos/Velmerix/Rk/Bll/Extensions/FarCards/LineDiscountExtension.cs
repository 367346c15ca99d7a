/*
 * Classifies a line-level discount by its Guid and by the sign of its amount. The Guid is compared
 * with the configured fast-food and table-service discounts or checked by BonusAsDiscountHelper,
 * while the amount's sign separates surcharges from discounts.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards
{
    using System;

    using Agents.Pos.Velmerix.Rk.Bll.Helpers;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    /// <summary>
    /// Представляет функциональность расширения <see cref="LineDiscount"/>.
    /// </summary>
    public static class LineDiscountExtension
    {
        public static Boolean IsSolvonorDiscount(
            this LineDiscount value, FastFoodModeInfo ffMode, TableServiceModeInfo tsMode, BonusAsDiscountInfo bonusAsDiscount)
        {
            if (value == null) return false;
            // Only the braced "B" format is accepted; any other id form returns false instead of
            // throwing.
            if (!Guid.TryParseExact(value.Id, "B", out var discount)) return false;

            // Unlike the cheque-level Discount check, this list includes DiscountAfterPrecheque2,
            // leaves out DiscountCurrency and ignores the amount, so a zero-amount line discount
            // still counts.
            return discount == ffMode.Discount.Guid || discount == tsMode.DiscountAfterPrecheque.Guid
                   || discount == tsMode.DiscountAfterPrecheque2.Guid || BonusAsDiscountHelper.IsBonusAsDiscount(discount);
        }

        /// <summary>
        /// Получает, является ли значение наценкой.
        /// </summary>
        /// <param name="value">Скидка.</param>
        /// <returns>Флаг, <strong>True</strong> - наценка, <strong>False</strong> - иначе.</returns>
        public static Boolean IsExtracharge(this LineDiscount value)
        {
            if (value == null) return false;

            // A positive amount is a surcharge; zero is neither surcharge nor discount.
            return value.Amount > Decimal.Zero;
        }

        public static Boolean IsDiscount(this LineDiscount value)
        {
            if (value == null) return false;

            // A negative amount is a discount, e.g. -20.00; zero gives false here as well.
            return value.Amount < Decimal.Zero;
        }
    }
}
