/*
 * Wraps user-binding activation as a batchable subrequest. It holds the activation code and, on
 * each GetRequest call, builds the request through Requests.GetActivateUserBindingRequest.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class ActivateUserBindingSubRequest : ISubRequest
    {
        private readonly string activationCode;

        #region Constructors and Destructors

        public ActivateUserBindingSubRequest(string activationCode)
        {
            this.activationCode = activationCode;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is not used, so the request does not depend on its position in the batch.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetActivateUserBindingRequest(this.activationCode);
        }

        #endregion
    }
}
