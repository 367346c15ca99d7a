/*
 * Batch item that sets an order's precheque time; the DateTimeOffset keeps its own offset and is
 * passed unchanged to the request builder, while the batch index is not used.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class SetPrechequeTimeSubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly DateTimeOffset prechequeTime;

        public SetPrechequeTimeSubRequest(Guid orderId, DateTimeOffset prechequeTime)
        {
            this.orderId = orderId;
            this.prechequeTime = prechequeTime;
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetSetPrechequeTime(orderId, prechequeTime);
        }
    }
}
