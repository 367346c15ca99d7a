/*
 * Data holder that pairs a product code with its item count, amount and quantity totals, its bonus
 * and discount caps, and a list of calculation positions.
 */
using System.Collections.Generic;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
    public class CalcLimit
    {
        public string ProductCode { get; set; }
        public int TotalItemCount { get; set; }
        public decimal TotalAmount { get; set; }
        public decimal TotalQuantity { get; set; }
        public decimal MaxBonus { get; set; }
        public decimal MaxDiscount { get; set; }
        public IList<CalcPosition> calcPositions { get; set; }
    }
}
