/*
 * Batchable subrequest that fetches check-in requests for a POS mode, and declares a
 * CheckinRequestsResult result.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts;

    public class GetCheckinRequestsSubRequest : ISubRequest<CheckinRequestsResult>
    {
        private readonly PosMode posMode;

        #region Constructors and Destructors

        public GetCheckinRequestsSubRequest(PosMode posMode)
        {
            this.posMode = posMode;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored. posMode is the only parameter, and no order is named.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetCheckinRequestsRequest(this.posMode);
        }
        #endregion
    }
}
