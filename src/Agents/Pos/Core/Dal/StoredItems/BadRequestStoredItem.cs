/*
 * Row recorded for a queued request that failed. It holds the request's order, operation, time and
 * serialized body together with the exception type, message and optional status code.
 */
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Newtonsoft.Json;
using System;

#nullable disable
namespace Agents.Pos.Core.Dal.StoredItems
{
    public class BadRequestStoredItem
    {
        /// <summary>
        /// Data keeps the serialized request body. statusCode may be null.
        /// </summary>
        public BadRequestStoredItem(UndoneRequest source, Exception cause, int? statusCode)
        {
            OrderId = source.OrderId;
            Operation = source.OperationName;
            RequestTime = source.RequestTime;
            Data = source.Request.Serialize();

            ErrorName = cause.GetType().Name;
            ErrorMessage = cause.Message;
            ErrorStatusCode = statusCode;
        }

        /// <summary>
        /// Parameterless constructor that EF Core can use when materializing rows.
        /// </summary>
        protected BadRequestStoredItem()
        {
        }

        public string ErrorName { get; set; }
        
        public string ErrorMessage { get; set; }
        
        public int? ErrorStatusCode { get; set; }
        
        /// <summary>
        /// Conventional key for this entity.
        /// </summary>
        public long Id { get; set; }
        
        public string OrderId { get; set; }
        
        public string Operation { get; set; }
        
        public DateTime RequestTime { get; set; }
        
        public string Data { get; set; }

        /// <summary>
        /// Short text form naming the operation and order.
        /// </summary>
        public override string ToString()
        {
            return $"[OperationType: {Operation} OrderId: {OrderId}]";
        }
    }
}
