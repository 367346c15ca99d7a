/*
 * Metric stored as JSON text under an Id key.
 */
#nullable disable
namespace Agents.Pos.Core.Dal.StoredItems
{
    public class MetricStoredItem
    {
        public long Id { get; set; }
        
        public string Json { get; set; }
    }
}
