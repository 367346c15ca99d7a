/*
 * Wraps a stored organization record. It exposes the bonus-payment settings, converts settings to
 * and from the stored form, and decides whether a guest's cached data has expired.
 */
using System;
using Agents.Pos.Core.Settings;
using Agents.Pos.Core.StoredItems;

namespace Agents.Pos.Core.Models
{
    public class Organization
    {
        public string ExternalId => StoredItem.ExternalId;
        public bool AllowPayWithBonusesOnCashDiscount => StoredItem.AllowPayWithBonusesOnCashDiscount;
        public bool AllowPaymentWithoutPhoto => StoredItem.AllowPaymentWithoutPhoto;
        public decimal MaximumBonusPercent => StoredItem.MaximumBonusPercent;
        public decimal MinimumLocalPaymentBonusThreshold => StoredItem.MinimumLocalPaymentBonusThreshold;
        public decimal MinimumCashPayment => StoredItem.MinimumCashPayment;
        public DateTime? LastFullSyncTimestamp => StoredItem.LastFullSyncTimestamp;
        /// <summary>
        /// The TTL is stored in seconds and exposed as a TimeSpan.
        /// </summary>
        public TimeSpan GuestDataTtl => TimeSpan.FromSeconds(StoredItem.GuestDataTtlSeconds);
        public OrganizationStoredItem StoredItem { get; }

        public Organization(OrganizationStoredItem storedItem)
        {
            StoredItem = storedItem;
        }

        public SyncSettings GetSettings()
        {
            return StoredItem.ToSettings();
        }

        public void SetSettings(ActualSettings value)
        {
            StoredItem.FillFromSettings(value);
        }

        /// <summary>
        /// Data counts as overdue when the newer of the guest's update time and the last full sync
        /// is older than now minus the TTL. For example, with a TTL of one hour, a sync at 10:00, a
        /// guest update at 10:30 and the time now 11:45, the cutoff is 10:45, which is later than
        /// 10:30, so the result is true.
        /// </summary>
        public bool IsDataOverdue(Guest guest)
        {
            // A maximum TTL means the data never expires. Returning here also keeps DateTime.Now
            // minus TimeSpan.MaxValue from being computed, which would throw.
            if (GuestDataTtl == TimeSpan.MaxValue)
                return false;

            // When LastFullSyncTimestamp is null, the lifted comparison is false, so null is
            // chosen and the method returns false below.
            var lastFullSyncTimestamp = guest.Updated > LastFullSyncTimestamp
                ? guest.Updated
                : LastFullSyncTimestamp;

            var nowTimestamp = DateTime.Now - GuestDataTtl;

            if (lastFullSyncTimestamp == null)
                return false;
            
            var isLessThanUserData = nowTimestamp > lastFullSyncTimestamp.Value;
            return isLessThanUserData;
        }
    }
}
