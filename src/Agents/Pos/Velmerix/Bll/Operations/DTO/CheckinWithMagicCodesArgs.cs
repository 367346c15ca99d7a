/*
 * Check-in arguments that also carry magic code strings. The guest can only be authorized by a
 * credential search; the order and its limits are wrapped into one OrderAndLimits, as in
 * CheckinArgs.
 */
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.DomainSpecificTypes;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class CheckinWithMagicCodesArgs
    {
        /// <summary>
        /// This is the only way to build the type; unlike CheckinArgs, it has no token or
        /// external-check-in variant.
        /// </summary>
        public static CheckinWithMagicCodesArgs BySearch(string credential, UserSearchScope searchScope, Order order, ProductLimit[] limits, string[] magicCodes)
        {
            return new CheckinWithMagicCodesArgs(new GuestSearchAuthMethod(credential, searchScope), order, limits, magicCodes);
        }

        private CheckinWithMagicCodesArgs(IAuthMethod auth, Order order, ProductLimit[] limits, string[] magicCodes)
        {
            Auth = auth;
            OrderAndLimits = new OrderAndLimits(order, limits);
            MagicCodes = magicCodes;
        }

        public IAuthMethod Auth { get; }

        public OrderAndLimits OrderAndLimits { get; }

        public string[] MagicCodes { get; }
    }
}
