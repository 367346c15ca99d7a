/*
 * Builds the printable bonus balance line by formatting the first balance whose wallet code is
 * bonus, compared ignoring case, with the print mask under the current UI culture. Missing
 * balances or no bonus wallet give null, and any later bonus balance is ignored.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos
{
    using System;
    using System.Globalization;

    using global::Pos.Api.v2.Contracts;
    using Rk.Bll.Settings;

    public static class UserDataExtension
    {
        public static string GetBonusInfo(this UserData value, PrintInfo print)
        {
            if (value?.Balances == null)
            {
                return null;
            }

            string info = null;

            foreach (var balance in value.Balances)
            {
                if (string.Equals(balance.WalletCode, "bonus",
                    StringComparison.InvariantCultureIgnoreCase))
                {
                    info = string.Format(CultureInfo.CurrentUICulture, print.BalanceMessageMask, balance.Balance);
                    break;
                }
            }

            return info;
        }
    }
}
