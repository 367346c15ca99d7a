/*
 * Order-update arguments that wrap the order and its limits into OrderAndLimits and carry the
 * magic code strings; no authorization method is attached.
 */
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class UpdateOrderWithMagicCodesArgs
    {
        public UpdateOrderWithMagicCodesArgs(Order order, ProductLimit[] limits, string[] magicCodes)
        {
            OrderAndLimits = new OrderAndLimits(order, limits);
            MagicCodes = magicCodes;
        }

        public OrderAndLimits OrderAndLimits { get; }

        public string[] MagicCodes { get; }
    }
}
