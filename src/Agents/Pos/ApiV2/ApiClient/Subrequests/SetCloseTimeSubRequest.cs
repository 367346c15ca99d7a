/*
 * Batch item that sets an order's close time; the DateTimeOffset keeps its own offset and is
 * passed unchanged to the request builder, and the batch index is not used.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{

    public class SetCloseTimeSubRequest : ISubRequest
    {
        private readonly Guid orderId;
        private readonly DateTimeOffset closeTime;

        public SetCloseTimeSubRequest(Guid orderId, DateTimeOffset closeTime)
        {
            this.orderId = orderId;
            this.closeTime = closeTime;
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetSetCloseTime(orderId, closeTime);
        }
    }
}
