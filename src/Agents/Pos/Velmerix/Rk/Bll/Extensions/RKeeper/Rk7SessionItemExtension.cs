/*
 * Computes check totals for order sessions. It drops deleted or zero-quantity dishes and combos
 * and deleted pays and prepays, sums their amounts and converts each sum to int. GetPositions
 * flattens live dishes, combo components and modifiers into one list. Two predicates use the agent
 * settings to test for loyalty discounts or prepays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Module.Rk7XmlInterface.Client.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Settings;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper
{
	public static class Rk7SessionItemExtension
	{
		public static int GetFullPaysAmount(this IEnumerable<Rk7SessionItem> values)
		{
			if (values == null)
				return 0;
			// The paid total is the sum over sessions of non-deleted pays plus non-deleted
			// prepays; for example, a session with pays of 300 and 200 and a prepay of 100 adds
			// 600. Each per-session part is already converted to int, so rounding happens per part
			// before the outer sum.
			return Convert.ToInt32(values.Sum(si => si.GetPayAmount() + si.GetPrepayAmount()));
		}

		public static int GetSourceAmount(this IEnumerable<Rk7SessionItem> values)
		{
			if (values == null)
				return 0;
			return Convert.ToInt32(values.Sum(si => si.GetSourceAmount()));
		}

		public static int GetDiscountAmount(this IEnumerable<Rk7SessionItem> values)
		{
			if (values == null)
				return 0;
			return Convert.ToInt32(values.Sum(si => si.GetDiscountAmount()));
		}

		public static int GetPayAmount(this Rk7SessionItem value)
		{
			if (value == null)
				return 0;
			return Convert.ToInt32(value.GetPays().Sum(p => p.Amount));
		}

		public static int GetPrepayAmount(this Rk7SessionItem value)
		{
			if (value == null)
				return 0;
			return Convert.ToInt32(value.GetPrepays().Sum(p => p.Amount));
		}

		public static int GetSourceAmount(this Rk7SessionItem value)
		{
			if (value == null)
				return 0;
			// The source amount counts only the dishes and combos that GetDishes and GetCombos
			// keep: those not in a deleted check-item state and with a positive quantity.
			return Convert.ToInt32(value.GetDishes().Sum(d => d.Amount) + value.GetCombos().Sum(c => c.Amount));
		}

		public static int GetDiscountAmount(this Rk7SessionItem value)
		{
			if (value == null)
				return 0;
			// Discounts are filtered here by their Deleted flag, whereas HasSolvonorDiscount
			// filters them by State.
			return Convert.ToInt32(value.Discounts.Where(d => !d.Deleted).Sum(d => d.Amount));
		}

		public static IList<Rk7Dish> GetDishes(this Rk7SessionItem value)
		{
			if (value == null)
				return new List<Rk7Dish>();
			// The deleted states come from Rk7OrderExtension.DeletedCheckItemState, so GetDishes
			// and GetCombos apply the same rule.
			return value.Dishes.Where(d => !Rk7OrderExtension.DeletedCheckItemState.Contains(d.State) && d.Quantity > 0).ToList();
		}

		public static IList<Rk7Combo> GetCombos(this Rk7SessionItem value)
		{
			if (value == null)
				return new List<Rk7Combo>();
			return value.Combos.Where(c => !Rk7OrderExtension.DeletedCheckItemState.Contains(c.State) && c.Quantity > 0).ToList();
		}

		public static IList<Rk7PayItem> GetPays(this Rk7SessionItem value)
		{
			if (value == null)
				return new List<Rk7PayItem>();
			return value.Pays.Where(p => !p.IsDeleted).ToList();
		}

		public static IList<Rk7PrepayItem> GetPrepays(this Rk7SessionItem value)
		{
			if (value == null)
				return new List<Rk7PrepayItem>();
			return value.Prepays.Where(p => !p.IsDeleted).ToList();
		}

		/// <summary>
		/// The result lists each kept dish followed by its kept modifiers, then each kept combo
		/// followed by its components and its modifiers. An item is kept when its quantity is
		/// positive and its state is not in excludeState.
		/// </summary>
		public static IList<Rk7CheckItem> GetPositions(this Rk7SessionItem value, IEnumerable<Rk7CheckItemStateEnum> excludeState)
		{
			var result = new List<Rk7CheckItem>();
			if (value == null)
				return result;
			foreach (var dish in value.Dishes)
			{
				if (dish.Quantity > 0 && !excludeState.Contains(dish.State))
				{
					result.Add(dish);
					if (dish.Modificators.Any())
					{
						result.AddRange(dish.GetDishModifiers(excludeState));
					}
				}
			}
			foreach (var combo in value.Combos)
			{
				if (combo.Quantity > 0 && !excludeState.Contains(combo.State))
				{
					result.Add(combo);
					// Components are filtered by state and by having no voids, but not by
					// quantity.
					result.AddRange(combo.Components
						.Where(c => !c.Voids.Any() && !excludeState.Contains(c.State)));
					if (combo.Modificators.Any())
					{
						result.AddRange(combo.GetDishModifiers(excludeState));
					}
				}
			}

			return result;
		}

		private static IList<Rk7ModificatorItem> GetDishModifiers(this Rk7DishAncestor value, IEnumerable<Rk7CheckItemStateEnum> excludeState)
		{
			var result = new List<Rk7ModificatorItem>();
			if (value == null)
				return result;
			// Modifiers are checked for a positive Count rather than Quantity.
			return value.Modificators.Where(m => m.Count > 0 && !excludeState.Contains(m.State)).ToList();
		}

		/// <summary>
		/// Проверяет наличие скидки на сессию заказа
		/// из системы лояльности.
		/// </summary>
		/// <param name="value">Сессия заказа.</param>
		/// <param name="settings">Настройки работы агента.</param>
		/// <returns>Признак наличия.</returns>
		public static bool HasSolvonorDiscount(this Rk7SessionItem value, RkAppSettings settings)
		{
			if (value == null)
				return false;
			if (value.Discounts == null)
				return false;
			if (value.Discounts.Any() == false)
				return false;
			// Only discounts whose state is not Deleted are tested, and IsSolvonorDiscount decides
			// from the settings which of them are loyalty discounts.
			return value.Discounts.Any(d => d.State != Rk7CheckItemStateEnum.Deleted && d.IsSolvonorDiscount(settings));
		}

		/// <summary>
		/// Проверяет наличие акций на зачет 
		/// на сессию заказа из системы лояльности.
		/// </summary>
		/// <param name="value">Сессия заказа.</param>
		/// <param name="settings">Настройки работы агента.</param>
		/// <returns>Признак наличия.</returns>
		public static bool HasSolvonorPrepays(this Rk7SessionItem value, RkAppSettings settings)
		{
			if (value == null)
				return false;
			if (value.Prepays == null)
				return false;
			if (value.Prepays.Any() == false)
				return false;
			// Prepays follow the same rule as discounts: a non-deleted prepay must satisfy
			// IsSolvonorPrepay against the settings.
			return value.Prepays.Any(p => p.State != Rk7CheckItemStateEnum.Deleted && p.IsSolvonorPrepay(settings));
		}
	}
}
