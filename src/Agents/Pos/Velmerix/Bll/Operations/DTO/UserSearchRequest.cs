/*
 * Immutable guest lookup request: the credential to search for, the scope to search in, and
 * whether loyalty information should be returned with the user.
 */
using Agents.DomainSpecificTypes;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class UserSearchRequest
    {
        public UserSearchRequest(string credential, UserSearchScope searchScope, bool withLoyaltyInfo)
        {
            Credential = credential;
            SearchScope = searchScope;
            WithLoyaltyInfo = withLoyaltyInfo;
        }

        public string Credential { get; }

        public UserSearchScope SearchScope { get; }

        public bool WithLoyaltyInfo { get; }
    }
}
