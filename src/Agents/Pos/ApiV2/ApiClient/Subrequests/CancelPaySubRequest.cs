/*
 * Batchable subrequest that cancels a payment. It needs the same orderId and transactionId pair
 * that the pay request used.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class CancelPaySubRequest : ISubRequest
    {
        private readonly Guid orderId;

        private readonly Guid transactionId;

        #region Constructors and Destructors

        public CancelPaySubRequest(Guid orderId, Guid transactionId)
        {
            this.orderId = orderId;
            this.transactionId = transactionId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored, and a new cancel request is built on every call.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetCancelPayRequest(this.orderId, this.transactionId);
        }

        #endregion
    }
}
