/*
 * Converts a check-in request into a CheckInInfo record stamped with the local current time and
 * user token, and into an Ident whose code encodes the restaurant and check-in index.
 */
using System;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
	public static class CheckinRequestExtension
	{
		public static CheckInInfo ToCheckInInfo(this CheckinRequest value)
		{
			if (value == null)
				return null;
			return new CheckInInfo
			{
				CheckInIndex = value.Index,
				RecordDate = DateTime.Now,
				Token = value.UserToken,
			};
		}

		public static Ident ToIdent(this CheckinRequest value, int restaurantCode)
		{
			if (value == null)
				return null;
			// The code is the negated restaurant code times one billion, minus the index; for
			// example, restaurant 5 and index 42 give -5000000042. The long multiplier makes the
			// product long, so it does not overflow int.
			return new Ident
			{
                Code = ((- restaurantCode * 1000000000L) - value.Index).ToString(),
				PrintName = value.UserProfile.FirstName + " - " + value.UserProfile.MaskedPhone,
			};
		}
	}
}
