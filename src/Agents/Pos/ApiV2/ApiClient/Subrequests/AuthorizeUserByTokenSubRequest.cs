/*
 * Authorizes a user by token inside a batch, and declares a string result through
 * ISubRequest<string>.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class AuthorizeUserByTokenSubRequest : ISubRequest<string>
    {
        private readonly string token;

        #region Constructors and Destructors

        public AuthorizeUserByTokenSubRequest(string token)
        {
            this.token = token;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Unlike most subrequests, it passes its batchIndex on, and the index ends up as the
        /// batchId URI parameter.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetAuthorizeUserByTokenRequest(this.token, batchIndex);
        }

        #endregion
    }
}
