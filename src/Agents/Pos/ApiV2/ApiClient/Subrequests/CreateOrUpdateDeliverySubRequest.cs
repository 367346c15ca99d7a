/*
 * Batchable subrequest that creates or updates an order's delivery by sending the order id in the
 * URI and the Delivery object as the body.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts;

    public class CreateOrUpdateDeliverySubRequest : ISubRequest
    {
        private readonly Guid orderId;

        /// <summary>
        /// The Delivery is held by reference, so changes made to it after construction are visible
        /// when GetRequest builds the request.
        /// </summary>
        private readonly Delivery delivery;

        #region Constructors and Destructors

        public CreateOrUpdateDeliverySubRequest(Guid orderId, Delivery delivery)
        {
            this.orderId = orderId;
            this.delivery = delivery;
        }

        #endregion

        #region Public methods

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetCreateOrUpdateDeliveryRequest(this.orderId, this.delivery);
        }

        #endregion
    }
}
