/*
 * Applies the single-request conversions to every element of a sequence, and returns an empty list
 * instead of null when the sequence itself is null.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
	public static class CheckinRequestsExtension
	{
		public static IList<CheckInInfo> ToCheckInInfos(this IEnumerable<CheckinRequest> values)
		{
			if (values == null)
				return new List<CheckInInfo>();
			return values.Select(cr => cr.ToCheckInInfo()).ToList();
		}

		public static List<Ident> ToIdents(this IEnumerable<CheckinRequest> values, int restaurantCode)
		{
            if (values == null)
                return new List<Ident>();
            // A null element becomes a null entry, because ToIdent returns null for it.
            return values.Select(cr => cr.ToIdent(restaurantCode)).ToList();
		}
	}
}
