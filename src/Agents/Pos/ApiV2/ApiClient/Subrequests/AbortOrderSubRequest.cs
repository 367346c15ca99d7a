/*
 * Turns an order abort into a batchable subrequest that keeps only the order id and, on each
 * GetRequest call, asks Requests.GetAbortRequest for a new request.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class AbortOrderSubRequest : ISubRequest
    {
        private readonly Guid orderId;

        #region Constructors and Destructors

        public AbortOrderSubRequest(Guid orderId)
        {
            this.orderId = orderId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored, so the request is the same at any batch position.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetAbortRequest(this.orderId);
        }

        #endregion
    }
}
