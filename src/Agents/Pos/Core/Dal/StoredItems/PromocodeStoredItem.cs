/*
 * Promocode row keyed by its Code, linked to an order and carrying an expiry time.
 */
using System;

#nullable disable
namespace Agents.Pos.Core.Dal.StoredItems
{
    public class PromocodeStoredItem
    {
        public string Code { get; set; }
        
        public string OrderId { get; set; }
        
        public DateTime WhenExpireUtc { get; set; }
    }
}
