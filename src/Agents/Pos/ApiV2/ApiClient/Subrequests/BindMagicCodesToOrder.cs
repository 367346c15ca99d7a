/*
 * Batchable subrequest that attaches an array of codes to an order, building its request through
 * Requests.GetBindMagicCodesToOrderRequest.
 */
namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    using System;

    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Client;

    public class BindMagicCodesToOrder : ISubRequest
    {
        private readonly Guid orderId;

        /// <summary>
        /// The array is stored by reference, not copied, so changes the caller makes to it before
        /// GetRequest runs are reflected in the request body.
        /// </summary>
        private readonly string[] magicCodes;

        #region Constructors and Destructors

        public BindMagicCodesToOrder(Guid orderId, string[] magicCodes)
        {
            this.orderId = orderId;
            this.magicCodes = magicCodes;
        }

        #endregion

        #region Public methods

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetBindMagicCodesToOrderRequest(this.orderId, this.magicCodes);
        }
        #endregion
    }
}
