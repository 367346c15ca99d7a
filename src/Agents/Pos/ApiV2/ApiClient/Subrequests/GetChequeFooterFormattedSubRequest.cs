/*
 * Batchable subrequest that fetches the formatted cheque footer for a given tape width, and
 * declares a string[] result.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class GetChequeFooterFormattedSubRequest : ISubRequest<string[]>
    {
        private readonly int tapeWidth;

        private readonly Guid orderId;

        #region Constructors and Destructors

        public GetChequeFooterFormattedSubRequest(int tapeWidth, Guid orderId)
        {
            this.tapeWidth = tapeWidth;
            this.orderId = orderId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored. tapeWidth and orderId become URI parameters on
        /// order/chequeFooterFormatted.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetGetChequeFooterFormattedRequest(this.tapeWidth, this.orderId);
        }

        #endregion
    }
}
