/*
 * Authorization strategy that identifies the guest by a token.
 */
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;

namespace Agents.Pos.Velmerix.Bll.Operations.DTO
{
    public class TokenAuthMethod : IAuthMethod
    {
        public string Token { get; }

        public TokenAuthMethod(string token)
        {
            Token = token;
        }

        /// <summary>
        /// Each call wraps the stored token in a new AuthorizeUserByTokenSubRequest.
        /// </summary>
        public ISubRequest<string> GetAuthSubRequest()
        {
            return new AuthorizeUserByTokenSubRequest(Token);
        }
    }
}
