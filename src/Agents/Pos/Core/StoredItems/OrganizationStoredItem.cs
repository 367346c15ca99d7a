/*
 * Stored record of the organization's account data and synced settings.
 * OrganizationStoredItemExtension maps fourteen of its properties to and from ActualSettings and
 * puts LastFullSyncTimestamp into the read-only settings; Id, ExternalId and Password belong to
 * neither mapping.
 */
using System;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.StoredItems
{
    /// <summary>
    ///     Для идентификации клиента внутри организации.
    /// </summary>
    public class OrganizationStoredItem
    {
        public Guid ClientId { get; set; }
        public int Id { get; set; }
        public string ExternalId { get; set; }

        public string Password { get; set; }

        public string BonusPaymentFooterTemplate { get; set; }
        public string FooterForUnknownUser { get; set; }
        public OrganizationMode Mode { get; set; }
        public bool AllowPayWithBonusesOnCashDiscount { get; set; }
        public bool AllowPaymentWithoutPhoto { get; set; }
        public decimal MaximumBonusPercent { get; set; }
        public decimal MinimumLocalPaymentBonusThreshold { get; set; }
        public decimal MinimumCashPayment { get; set; }
        public int GuestDataTtlSeconds { get; set; }
        /// <summary>
        /// Null when no timestamp is stored; it is only read into the settings and never written
        /// back by FillFromSettings.
        /// </summary>
        public DateTime? LastFullSyncTimestamp { get; set; }
        public bool AllowLocalPayments { get; set; }
        public bool MultiFr { get; set; }

        public bool PushPaymentsByFpa { get; set; }
        public bool ShowUserLoyaltyWebPage { get; set; }
    }
}
