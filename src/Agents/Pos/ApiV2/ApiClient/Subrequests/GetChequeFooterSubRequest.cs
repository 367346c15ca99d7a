/*
 * Batchable subrequest that fetches the plain cheque footer of an order, and declares a string[]
 * result.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class GetChequeFooterSubRequest : ISubRequest<string[]>
    {
        private readonly Guid orderId;

        #region Constructors and Destructors

        public GetChequeFooterSubRequest(Guid orderId)
        {
            this.orderId = orderId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored, and only orderId is sent.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetGetChequeFooterRequest(this.orderId);
        }

        #endregion
    }
}
