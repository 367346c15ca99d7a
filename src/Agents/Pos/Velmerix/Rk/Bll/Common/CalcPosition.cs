/*
 * Pairs a converted order item with the cheque line it was built from.
 */
using Pos.Api.v2.Contracts;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;

namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
    public class CalcPosition
    {
        public OrderItem OrderItem { get; set; }

        public Line Line { get; set; }
    }
}
