/*
 * Record of a price limit for an object and its modifiers; MaxPrice may be null, while MinPrice
 * always holds a value.
 */
using System;

namespace Agents.Pos.Velmerix.Rk.Bll.Model
{
    public class PriceLimitInfo
    {
        public long Id { get; set; }
        public string ObjectId { get; set; }
        public string Guid { get; set; }
        public string PriceType { get; set; }
        public string Species { get; set; }
        public string Modifiers { get; set; }
        public decimal MinPrice { get; set; }
        public decimal? MaxPrice { get; set; }
    }
}
