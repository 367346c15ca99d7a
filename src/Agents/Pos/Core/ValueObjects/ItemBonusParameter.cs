/*
 * Per-item input to BonusLimitCalculator, whose cap is MaxBonusPaymentRelative × (Price −
 * CashDiscount), e.g. 0.5 × (200 − 20) = 90.
 */
namespace Agents.Pos.Core.ValueObjects
{
	public class ItemBonusParameter
	{
		public ItemBonusParameter(decimal price, decimal maxBonusPaymentRelative, decimal cashDiscount)
		{
			Price = price;
			MaxBonusPaymentRelative = maxBonusPaymentRelative;
			CashDiscount = cashDiscount;
		}

		public decimal CashDiscount { get; }
		public decimal Price { get; }
		public decimal MaxBonusPaymentRelative { get; }
	}
}
