/*
 * Check-in arguments built only through three factory methods, which differ in how the guest is
 * authorized: by token, by credential search within a scope, or not at all. The private
 * constructor wraps the order and its product limits into one OrderAndLimits.
 */
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.DomainSpecificTypes;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class CheckinArgs
    {
        public static CheckinArgs ByToken(string token, Order order, ProductLimit[] limits)
        {
            return new CheckinArgs(new TokenAuthMethod(token), order, limits);
        }

        public static CheckinArgs BySearch(string credential, UserSearchScope searchScope, Order order, ProductLimit[] limits)
        {
            return new CheckinArgs(new GuestSearchAuthMethod(credential, searchScope), order, limits);
        }

        public static CheckinArgs ByExternalCheckin(Order order)
        {
            // Auth stays null here and the limits are an empty array. CheckinFastOperation treats
            // a null Auth as an external check-in: it registers the order without calling the
            // server.
            return new CheckinArgs(null, order, new ProductLimit[0]);
        }

        private CheckinArgs(IAuthMethod auth, Order order, ProductLimit[] limits)
        {
            Auth = auth;
            OrderAndLimits = new OrderAndLimits(order, limits);
        }

        public IAuthMethod Auth { get; }

        public OrderAndLimits OrderAndLimits { get; }
    }
}
