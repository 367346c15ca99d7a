/*
 * Holds the items whose caps and prices BonusLimitCalculator sums.
 */
namespace Agents.Pos.Core.ValueObjects
{
	public class OrderBonusParameters
	{
		public OrderBonusParameters(ItemBonusParameter[] items)
		{
			Items = items;
		}

		public ItemBonusParameter[] Items { get; }
	}
}
