/*
 * Batch request as handed to RequestQueue with its operation name and order id; the queue stores
 * it through the repository and queues the UndoneRequest that comes back.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using System;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public class BatchRequestInQueue
    {
        public BatchRequestInQueue(string operationName, IPosApiBatchRequest request, Guid orderId)
        {

            OperationName = operationName;
            Request = request;
            OrderId = orderId;
        }

        public string OperationName { get; }

        public IPosApiBatchRequest Request { get;  }

        public Guid OrderId { get; }

        public override string ToString()
        {
            return string.Format("Request {0} for order {1}", OperationName, OrderId);
        }
    }
}
