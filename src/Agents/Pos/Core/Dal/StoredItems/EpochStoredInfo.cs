/*
 * Single-row holder of the epoch number, keyed by Id.
 */
#nullable disable

namespace Agents.Pos.Core.Dal.StoredItems
{
    public class EpochStoredInfo
    {
        public long Id { get; set; }
        
        public int EpochNum { get; set; }
    }
}
