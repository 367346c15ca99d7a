/*
 * Wraps a stored guest record and exposes its fields as read-only properties. The bonus balance is
 * the only state it changes, and it writes that straight into the stored item so the change is
 * persisted with it.
 */
using System;
using Agents.DomainSpecificTypes;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.Models
{
    public class Guest
    {
        public GuestStoredItem StoredGuest { get; }

        public Guest(GuestStoredItem storedGuest)
        {
            this.StoredGuest = storedGuest;
        }

        /// <summary>
        /// Always returns false as written, so Order.Checkin never takes its early return.
        /// </summary>
        public bool Is(GuestSearchMethod guestSearchMethod)
        {
            return false;
        }

        /// <summary>
        /// Guid.Parse throws a FormatException if LoginEntryId is not a valid GUID string.
        /// </summary>
        public Guid Id => Guid.Parse(StoredGuest.LoginEntryId);

        public string Name => StoredGuest.Name;

        public Gender Gender => StoredGuest.Gender;

        public bool IsRemoved => StoredGuest.IsRemoved;

        public DateTime? Birthday => StoredGuest.Birthday;

        public bool HasPhoto => StoredGuest.HasPhoto;

        public Phone Phone => Phone.GetOrNull(StoredGuest?.PhoneHash);

        /// <summary>
        /// The two parts are joined before testing, so there is no card only when both the number
        /// and the track are null or whitespace.
        /// </summary>
        public Card? Card => string.IsNullOrWhiteSpace(StoredGuest.CardNumber + StoredGuest.CardTrack)
            ? (Card?) null
            : new Card(StoredGuest.CardNumber, StoredGuest.CardTrack);

        public decimal BonusBalance => StoredGuest.BonusBalance;

        public DateTime Updated => StoredGuest.Updated;

        /// <summary>
        /// A missing stored sum is reported as zero.
        /// </summary>
        public decimal FullOrdersSum => StoredGuest.FullOrdersSum ?? decimal.Zero;
        
        /// <summary>
        /// Adds a previously spent amount back to the balance without any check.
        /// </summary>
        public void CancelBonusPayment(decimal bonus)
        {
            StoredGuest.BonusBalance += bonus;
        }

        /// <summary>
        /// The payment may equal the balance. For example, a balance of 100 paid with 100 leaves 0,
        /// while paying 100.01 throws and leaves the balance unchanged.
        /// </summary>
        public void SpendBonusBalance(decimal paymentsSum)
        {
            if (BonusBalance < paymentsSum)
                throw new InvalidOperationException();

            StoredGuest.BonusBalance -= paymentsSum;
        }
    }
}
