/*
 * Decides whether an order discount is one of the discounts configured in the application
 * settings, or a bonus applied as a discount, and also carries a non-zero amount.
 */
using System;
using Agents.Pos.Velmerix.Rk.Bll.Helpers;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper {
    public static class Rk7DiscountItemExtension {
        public static bool IsSolvonorDiscount(this Rk7DiscountItem value, RkAppSettings settings) {
            if (value == null)
                return false;

            // new Guid throws if value.Guid is not a valid GUID string.
            var guid                = new Guid(value.Guid);
            var ts                  = settings.TsMode;

            var result = settings.FfMode.Discount.Guid.Equals(guid)   ||
                         ts.DiscountCurrency.Guid.Equals(guid)        ||
                         ts.DiscountCurrency2.Guid.Equals(guid)        ||
                         ts.DiscountAfterPrecheque.Guid.Equals(guid) ||
                         ts.DiscountAfterPrecheque2.Guid.Equals(guid) ||
                         BonusAsDiscountHelper.IsBonusAsDiscount(guid);

            // A discount that matches a configured guid but has Amount 0 still returns false.
            return result && value.Amount != 0;
        }
    }
}
