/*
 * Batchable subrequest that sets product limits for an order through
 * Requests.GetCreateOrUpdateProductLimitsRequest.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts;

    public class CreateOrUpdateProductLimitsSubRequest : ISubRequest
    {
        private readonly Guid orderId;

        /// <summary>
        /// The array is stored by reference, so edits the caller makes to it before GetRequest is
        /// called end up in the body.
        /// </summary>
        private readonly ProductLimit[] productLimits;

        #region Constructors and Destructors

        public CreateOrUpdateProductLimitsSubRequest(Guid orderId, ProductLimit[] productLimits)
        {
            this.orderId = orderId;
            this.productLimits = productLimits;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored, and each call builds a new PUT request.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetCreateOrUpdateProductLimitsRequest(this.orderId, this.productLimits);
        }

        #endregion
    }
}
