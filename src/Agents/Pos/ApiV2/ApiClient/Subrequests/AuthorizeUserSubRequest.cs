/*
 * Authorizes a user by credential and search scope inside a batch, and declares a string result
 * through ISubRequest<string>.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.DomainSpecificTypes;
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class AuthorizeUserSubRequest : ISubRequest<string>
    {
        private readonly string credential;

        private readonly UserSearchScope searchScope;

        #region Constructors and Destructors

        public AuthorizeUserSubRequest(string credential, UserSearchScope searchScope)
        {
            this.credential = credential;
            this.searchScope = searchScope;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// The batch index given by the caller is forwarded and sent as the batchId URI parameter.
        /// This is one of the few subrequests whose request depends on its position in the batch.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetAuthorizeUserRequest(this.credential, this.searchScope, batchIndex);
        }

        #endregion
    }
}
