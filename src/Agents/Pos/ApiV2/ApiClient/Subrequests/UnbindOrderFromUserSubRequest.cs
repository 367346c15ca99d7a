/*
 * Batch item that unbinds an order from its user, by order id alone; GetRequest ignores its batch
 * index argument.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using System;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class UnbindOrderFromUserSubRequest : ISubRequest
    {
        private readonly Guid orderId;

        public UnbindOrderFromUserSubRequest(Guid orderId)
        {
            this.orderId = orderId;
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetUnbindOrderFromUserRequest(orderId);
        }
    }
}
