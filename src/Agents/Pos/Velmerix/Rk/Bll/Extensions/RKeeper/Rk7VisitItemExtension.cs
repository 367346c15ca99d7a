/*
 * Flattens the orders of all visits into one list, keeping the order of the visits and of each
 * visit's own orders.
 */
using System.Collections.Generic;
using System.Linq;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper
{
	public static class Rk7VisitItemExtension
	{
        public static IList<Rk7OrderItem> ToPlaintOrderItemList(this IEnumerable<Rk7VisitItem> values)
        {
            if (values == null)
                return new List<Rk7OrderItem>();
            // A null or empty input yields a new empty list, and an input that is already an array
            // is reused instead of copied.
            var valueArray = values as Rk7VisitItem[] ?? values.ToArray();
            if (!valueArray.Any())
                return new List<Rk7OrderItem>();
            var resultList = new List<Rk7OrderItem>();
            foreach (var value in valueArray)
            {
                resultList.AddRange(value.Orders);
            }
            return resultList;
        }
	}
}
