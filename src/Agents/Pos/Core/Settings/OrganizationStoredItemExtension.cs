/*
 * Converts between the stored organization record and the settings objects. ToActualSettings
 * copies the fourteen changeable settings out, ToSettings adds the last full sync time as a
 * read-only part, and FillFromSettings copies the same fourteen values back. Id, ExternalId and
 * Password are never touched, and FillFromSettings leaves LastFullSyncTimestamp as it was. A new
 * setting has to be added to OrganizationStoredItem and to both copying methods to survive a round
 * trip.
 */
using System;
using Agents.Pos.Core.StoredItems;

namespace Agents.Pos.Core.Settings
{
    public static class OrganizationStoredItemExtension
    {
        public static ActualSettings ToActualSettings(this OrganizationStoredItem item)
        {
            // Arguments are positional, so their order must match the ActualSettings constructor's
            // parameter order; item is not checked for null here, so a null item fails at the
            // first property read.
            return new ActualSettings(
                item.ClientId,
                item.BonusPaymentFooterTemplate,
                item.FooterForUnknownUser,
                item.Mode,
                item.AllowPayWithBonusesOnCashDiscount,
                item.AllowPaymentWithoutPhoto,
                item.MaximumBonusPercent,
                item.MinimumLocalPaymentBonusThreshold,
                item.MinimumCashPayment,
                item.GuestDataTtlSeconds,
                item.AllowLocalPayments,
                item.MultiFr,
                item.PushPaymentsByFpa,
                item.ShowUserLoyaltyWebPage
            );
        }

        /// <summary>
        /// Builds the changeable part through ToActualSettings, so the same mapping and null
        /// behaviour apply.
        /// </summary>
        public static SyncSettings ToSettings(this OrganizationStoredItem item)
        {
            return new SyncSettings(
                item.ToActualSettings(),
                new SyncReadonlySettings(
                    item.LastFullSyncTimestamp
                )
            );
        }


        public static void FillFromSettings(this OrganizationStoredItem item, ActualSettings settings)
        {
            if (item == null)
                throw new ArgumentNullException(nameof(item));

            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            item.ClientId = settings.ClientId;
            item.BonusPaymentFooterTemplate = settings.BonusPaymentFooterTemplate;
            item.FooterForUnknownUser = settings.FooterForUnknownUser;
            item.Mode = settings.Mode;
            item.AllowPayWithBonusesOnCashDiscount = settings.AllowPayWithBonusesOnCashDiscount;
            item.AllowPaymentWithoutPhoto = settings.AllowPaymentWithoutPhoto;
            item.MaximumBonusPercent = settings.MaximumBonusPercent;
            item.MinimumLocalPaymentBonusThreshold = settings.MinimumLocalPaymentBonusThreshold;
            item.MinimumCashPayment = settings.MinimumCashPayment;
            item.GuestDataTtlSeconds = settings.GuestDataTtlSeconds;
            item.AllowLocalPayments = settings.AllowLocalPayments;
            item.MultiFr = settings.MultiFr;
            item.PushPaymentsByFpa = settings.PushPaymentsByFpa;
            item.ShowUserLoyaltyWebPage = settings.ShowUserLoyaltyWebPage;
        }
    }
}
