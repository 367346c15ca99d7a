/*
 * Binds an order to a user who is found by the BatchIndex of another subrequest's SubrequestResult
 * rather than by a credential. The request therefore only makes sense in the same batch as that
 * other subrequest.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts.ApiSender;

    public class BindOrderToUserSubRequest : ISubRequest
    {
        private readonly Guid orderId;

        private readonly SubrequestResult userBatchItem;

        #region Constructors and Destructors

        public BindOrderToUserSubRequest(Guid orderId, SubrequestResult userBatchItem)
        {
            this.orderId = orderId;
            this.userBatchItem = userBatchItem;
        }

        #endregion

        #region Public methods

        public PosApiRequest GetRequest(int batchIndex)
        {
            // Only the stored result's BatchIndex is copied into the UserRefParam. This
            // subrequest's own batchIndex plays no part.
            var userRef = new UserRefParam { BatchIndex = this.userBatchItem.BatchIndex };
            return Requests.GetBindOrderToUserRequest(this.orderId, userRef);
        }

        #endregion
    }
}
