/*
 * Batch item that resets an order, either with or without also resetting its precheque time.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class ResetOrderSubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly bool resetPrechequeTime;

        /// <summary>
        /// The single-argument form passes true, so the precheque time is reset as well.
        /// </summary>
        public ResetOrderSubRequest(Guid orderId) : this(orderId, true)
        {
        }

        public ResetOrderSubRequest(Guid orderId, bool resetPrechequeTime)
        {
            this.orderId = orderId;
            this.resetPrechequeTime = resetPrechequeTime;
        }

        /// <summary>
        /// The batch index is ignored; only the stored id and flag shape the request.
        /// </summary>
        public PosApiRequest GetRequest(int batchIndex)
        {
                return Requests.GetResetRequest(orderId, resetPrechequeTime);   
        }
    }
}
