/*
 * Stored form of a queued batch request: a repository id, the operation name, the order id as text
 * and the request itself. The Guid constructor stores the order id in its string form, while the
 * string constructor keeps it as given.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using System;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public class UndoneRequest
    {
        public long Id { get; }

        public string OperationName { get; }
        public IPosApiBatchRequest Request { get; }

        public string OrderId { get; }

        public DateTime RequestTime { get; }

        public UndoneRequest(long id, string operationName, Guid orderId, IPosApiBatchRequest request)
        {
            Id = id;
            OperationName = operationName;
            Request = request;
            OrderId = orderId.ToString();
        }

        public UndoneRequest(long id, string operationName, string orderId, IPosApiBatchRequest request)
        {
            Id = id;
            OperationName = operationName;
            Request = request;
            OrderId = orderId;
        }

        public override string ToString()
        {
            return "Request. " + GetRequestInfo();
        }

        /// <summary>
        /// Log text of id, operation name and order id; ToString puts "Request. " in front of it.
        /// </summary>
        public string GetRequestInfo()
        {
            return string.Format("Id: {0}, Type: {1}, Order: {2}", Id, OperationName, OrderId);
        }
    }
}
