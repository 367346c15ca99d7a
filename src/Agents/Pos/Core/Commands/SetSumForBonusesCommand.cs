/*
 * Immutable command that sets the sum used for bonuses on an order. The value is stored without
 * any range check.
 */
using System;

namespace Agents.Pos.Core.Commands
{
    public class SetSumForBonusesCommand : IOrderCommand
    {
        public SetSumForBonusesCommand(Guid orderId, decimal sumForBonuses)
        {
            OrderId = orderId;
            SumForBonuses = sumForBonuses;
        }

        public Guid OrderId { get; }
        public decimal SumForBonuses { get; }
    }
}
