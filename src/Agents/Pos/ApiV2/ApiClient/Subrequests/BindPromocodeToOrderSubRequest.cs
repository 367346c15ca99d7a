/*
 * Batchable subrequest that attaches a promocode to an order by passing both values to
 * Requests.GetBindPromocodeToOrderRequest.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using JetBrains.Annotations;

    public class BindPromocodeToOrderSubRequest : ISubRequest
    {
        private readonly string promocode;

        private readonly Guid orderId;

        #region Constructors and Destructors

        public BindPromocodeToOrderSubRequest([NotNull] string promocode, Guid orderId)
        {
            this.promocode = promocode;
            this.orderId = orderId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored. The promocode and orderId become URI parameters of a POST with no
        /// body.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetBindPromocodeToOrderRequest(this.promocode, this.orderId);
        }

        #endregion
    }
}
