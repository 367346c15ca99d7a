/*
 * Authorization strategy that identifies the guest by a credential searched within a
 * UserSearchScope.
 */
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.DomainSpecificTypes;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class GuestSearchAuthMethod : IAuthMethod
    {
        public GuestSearchAuthMethod(string credential, UserSearchScope searchScope)
        {
            Credential = credential;
            SearchScope = searchScope;
        }

        public string Credential { get; }

        public UserSearchScope SearchScope { get; }

        /// <summary>
        /// Each call builds a new AuthorizeUserSubRequest from the stored credential and scope,
        /// typed by ISubRequest&lt;string&gt;.
        /// </summary>
        public ISubRequest<string> GetAuthSubRequest()
        {
            return new AuthorizeUserSubRequest(Credential, SearchScope);
        }
    }
}
