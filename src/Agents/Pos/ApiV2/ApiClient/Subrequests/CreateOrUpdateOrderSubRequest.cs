/*
 * Batchable subrequest that creates or updates an order, with the whole Order sent as the request
 * body.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using global::Pos.Api.v2.Contracts;

    public class CreateOrUpdateOrderSubRequest : ISubRequest
    {
        /// <summary>
        /// The Order is held by reference, not copied, so edits made to it before GetRequest runs
        /// are what get sent.
        /// </summary>
        private readonly Order order;

        #region Constructors and Destructors

        public CreateOrUpdateOrderSubRequest(Order order)
        {
            this.order = order;
        }

        #endregion

        #region Public methods

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetCreateOrUpdateOrderRequest(this.order);
        }

        #endregion
    }
}
