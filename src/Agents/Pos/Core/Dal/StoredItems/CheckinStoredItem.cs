/*
 * Checkin fact keyed by OrderId. Created is set from local time.
 */
using System;

namespace Agents.Pos.Core.Dal.StoredItems
{
    public class CheckinStoredItem
    {
        public string OrderId { get; set; }
        public DateTime Created { get; set; }
    }
}
