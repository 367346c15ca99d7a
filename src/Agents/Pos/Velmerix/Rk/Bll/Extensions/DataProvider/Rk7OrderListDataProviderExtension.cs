/*
 * Finds the waiter name of one open order through an order-list provider, querying all open orders
 * with names and matching the order GUID.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.DataProvider
{
	public static class Rk7OrderListDataProviderExtension
	{
		public static string GetWaiterName(this IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> value, string orderGuid)
		{
			// A missing provider yields null rather than an exception.
			if (value == null)
			{
				return null;
			}

			var filter = new OrderListFilter
			{
				IsNeedNames = true,
				IsOnlyOpened = true,
			};

			// Blocks on the provider call and filters locally; an order that is not open or not
			// found gives null.
			var orders = value.GetFilteredDataAsync(filter).GetAwaiter().GetResult();
			var order = orders.FirstOrDefault(o => string.Equals(o.Guid, orderGuid, StringComparison.InvariantCultureIgnoreCase));
			return order?.WaiterName;
		}
	}
}
