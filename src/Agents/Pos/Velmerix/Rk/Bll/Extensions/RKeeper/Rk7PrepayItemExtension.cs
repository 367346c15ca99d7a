/*
 * Decides whether one prepay belongs to any of six configured currencies, the two bonus, two
 * discount and two payment-card currencies, and has a nonzero amount. A null prepay is never a
 * match.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper
{
    using System;

    using Agents.Pos.Velmerix.Rk.Bll.Settings;

    using global::Pos.Api.v2.Contracts;

    using Module.Rk7XmlInterface.Client.Dto;

    public static class Rk7PrepayItemExtension
    {
        public static bool IsSolvonorPrepay(this Rk7PrepayItem value, RkAppSettings settings)
        {
           
            if (value == null)
            {
                return false;
            }

            // Each nesting level falls through to the next currency when the Guid differs or the
            // amount is zero, and a match with a nonzero amount at any level reaches the final
            // true. Example: a prepay with DiscountCurrency's Guid and Amount 500 fails the third
            // condition and returns true. With Amount 0, every level falls through and the last
            // comparison returns false, whatever the Guid.
            if (!string.Equals(value.Guid, settings.TsMode.BonusCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase) || value.Amount == 0)
            {
                if (!string.Equals(value.Guid, settings.TsMode.BonusCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase) || value.Amount == 0)
                {
                    if (!string.Equals(value.Guid, settings.TsMode.DiscountCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase) || value.Amount == 0)
                    {
                        if (!string.Equals(value.Guid, settings.TsMode.DiscountCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase) || value.Amount == 0)
                        {
                            if (!string.Equals(value.Guid, settings.TsMode.PaymentCardCurrency.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase) || value.Amount == 0)
                            {
                                return string.Equals(value.Guid, settings.TsMode.PaymentCardCurrency2.Guid.ToString("B"), StringComparison.OrdinalIgnoreCase) && value.Amount != 0;
                            }
                            
                        }
                       
                    }
                    
                }

            }

            return true;
        }
    }
}
