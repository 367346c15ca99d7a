/*
 * Batchable subrequest that fetches the formatted bill cheque footer for a given tape width, and
 * declares a string[] result.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class GetBillChequeFooterFormattedSubRequest : ISubRequest<string[]>
    {
        private readonly int tapeWidth;

        private readonly Guid orderId;

        #region Constructors and Destructors

        public GetBillChequeFooterFormattedSubRequest(int tapeWidth, Guid orderId)
        {
            this.tapeWidth = tapeWidth;
            this.orderId = orderId;
        }

        #endregion

        #region Public methods

        /// <summary>
        /// batchIndex is ignored. tapeWidth and orderId both become URI parameters, tapeWidth
        /// first.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetGetBillChequeFooterFormattedRequest(this.tapeWidth, this.orderId);
        }

        #endregion
    }
}
