/*
 * Closes an order inside a batch, and declares LoyaltyResult as the result type through
 * ISubRequest<LoyaltyResult>.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts;

    public class CloseOrderSubRequest : ISubRequest<LoyaltyResult>
    {
        private readonly Guid orderId;

        #region Constructors and Destructors

        public CloseOrderSubRequest(Guid orderId)
        {
            this.orderId = orderId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored. The request is a POST to order/close carrying only the orderId.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetCloseOrderRequest(this.orderId);
        }

        #endregion
    }
}
