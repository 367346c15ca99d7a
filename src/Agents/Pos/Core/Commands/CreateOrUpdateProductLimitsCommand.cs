/*
 * Immutable command that sets per-product discount and bonus payment limits for one order. The
 * limit array is stored as given and may be null or empty.
 */
using System;
using Agents.Pos.Core.Commands.DataContracts;

namespace Agents.Pos.Core.Commands
{
    public class CreateOrUpdateProductLimitsCommand : IOrderCommand
    {
        public Guid OrderId { get; }

        public ProductLimit[] ProductLimits { get; }

        public CreateOrUpdateProductLimitsCommand(Guid orderId, ProductLimit[] productLimits)
        {
            OrderId = orderId;
            ProductLimits = productLimits;
        }
    }
}
