/*
 * Immutable result of a bonus limit calculation: a fraction of the order, an absolute sum and a
 * status. Successful limits come from Create, CreateByAbsolute or Zero, and failures come from
 * Fail with both amounts zero. ThrowIfFailed turns a failed status into a BusinessException, and
 * equality compares all three values.
 */
using System;

namespace Agents.Pos.Core.ValueObjects
{
	public class BonusLimit
	{
		public static BonusLimit Create(decimal percentLimit, decimal absoluteLimit)
		{
			return new BonusLimit(percentLimit, absoluteLimit, BonusLimitResult.Ok);
		}

		public static BonusLimit CreateByAbsolute(decimal orderPrice, decimal absoluteLimit)
		{
			// Percent is a fraction: price 1000 and limit 120 give 0.12. A zero orderPrice throws
			// DivideByZeroException.
			return new BonusLimit(absoluteLimit/(orderPrice), absoluteLimit, BonusLimitResult.Ok);
		}

		public static BonusLimit Zero => new BonusLimit(0, 0, BonusLimitResult.Ok);

		public static BonusLimit Fail(BonusLimitResult result)
		{
			return new BonusLimit(0, 0, result);
		}

		private BonusLimit(decimal percent, decimal absolute, BonusLimitResult result)
		{
			Result = result;
			Percent = percent;
			Absolute = absolute;
		}

		public BonusLimitResult Result { get; }
		public decimal Percent { get; }
		public decimal Absolute { get; }
		/// <summary>
		/// Each failure status maps to a BusinessException with a fixed message, Ok returns, and
		/// any other value throws ArgumentOutOfRangeException.
		/// </summary>
		public void ThrowIfFailed(string operation)
		{
			switch (Result)
			{
				case BonusLimitResult.GuestHasNoPhoto:
					throw new BusinessException(operation, "У гостя отсутствует фото");
				case BonusLimitResult.GuestInfoIsOutOfDate:
					throw new BusinessException(operation, "Информация о пользователе устарела");
				case BonusLimitResult.HasCashDiscont:
					throw new BusinessException(operation, "Сработал запрет на оплату бонусами weldetix из-за наличия кассовой скидки");
				case BonusLimitResult.InsufficientFundsForOfflinePayment:
					throw new BusinessException(operation, "У пользователя не достаточно средств для оплаты в оффлайн режиме.");
				case BonusLimitResult.InsufficientFunds:
					throw new BusinessException(operation, "Недостаточно средств для оплаты");
				case BonusLimitResult.OrderHasNoUser:
					throw new BusinessException(operation, "В заказе отсутствует пользователь");
				case BonusLimitResult.OrderHasNoProductLimits:
					throw new BusinessException(operation, "В заказе  информация об ограничениях оплаты");
				case BonusLimitResult.Ok:
					return;
					
			}
			throw new ArgumentOutOfRangeException();
		}

		public override bool Equals(object obj)
		{
			var limit = obj as BonusLimit;
			if (limit != null)
				return limit.Absolute == Absolute && limit.Percent == Percent && limit.Result == Result;
			return false;
		}

		public override int GetHashCode()
		{
			return Percent.GetHashCode() ^ Absolute.GetHashCode() ^ Result.GetHashCode();
		}

		public override string ToString()
		{
			// Percent is multiplied by 100 for display, so 0.12 prints as 12 percent.
			return string.Format("{0}%, {1} in absolute", Percent*100, Absolute);
		}
	}
}
