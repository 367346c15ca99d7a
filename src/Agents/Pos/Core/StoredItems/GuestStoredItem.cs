/*
 * Plain mutable record of a guest as stored locally, with revision counters, profile data and
 * bonus balance; it has no behaviour of its own.
 */
using System;
using Agents.DomainSpecificTypes;


namespace Agents.Pos.Core.StoredItems
{
    public class GuestStoredItem
    {
        /// <summary>
        /// Each new instance starts with a fresh random GUID string, which is replaced whenever a
        /// deserializer or a caller sets the property.
        /// </summary>
        public string LoginEntryId { get; set; } = Guid.NewGuid().ToString();
        public long Epoch { get; set; }
        public long LargeDataRevision { get; set; }
        public long SmallDataRevision { get; set; }

        public Gender Gender { get; set; }
        public bool HasPhoto { get; set; }
        public bool IsRemoved { get; set; }
        public DateTime Updated { get; set; }
        public DateTime? Birthday { get; set; }
        public string PhoneHash { get; set; }
        public string CardTrack { get; set; }
        public string CardNumber { get; set; }
        public string Name { get; set; }
        public decimal? FullOrdersSum { get; set; }
        public decimal BonusBalance { get; set; }
    }
}
