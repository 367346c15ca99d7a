/*
 * Shared base for the order operations in this folder. It holds the order repository and the
 * command and request queue, and passes the BatchSender to OperationBase. The derived operations
 * load or create an order, change it, Save it, and then call PushCommands. PushCommands dequeues
 * the order's pending commands and pushes them under the operation's Name and the order id.
 */
using System;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Models;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    public abstract class OrderOfflinerOperationBase<TReq, TResp> : OperationBase<TReq, TResp>
    {
        private readonly ICommandAndRequestQueue requestQueue;
        private readonly IOrderRepository orderRepository;

        protected OrderOfflinerOperationBase(ICommandAndRequestQueue requestQueue, IOrderRepository orderRepository, BatchSender sender)
            : base(sender)
        {
            this.requestQueue = requestQueue;
            this.orderRepository = orderRepository;
        }

        protected Order GetOrNull(Guid orderId)
        {
            return orderRepository.GetOrNull(orderId);
        }

        /// <summary>
        /// Guid.Parse throws on a null or malformed string, so callers get an exception rather than
        /// a new order.
        /// </summary>
        protected Order GetOrCreate(string orderId)
        {
            return GetOrCreate(Guid.Parse(orderId));
        }

        protected Order GetOrCreate(Guid orderId)
        {
            bool isNew;
            // The isNew flag is discarded, so callers cannot tell a fresh order from an existing
            // one.
            return orderRepository.GetOrCreate(orderId, out isNew);
        }

        protected Order CreateOrUpdate(OrderAndLimits orderInfo)
        {
            bool isNew;
            // A missing order is created first, then the order state is applied, then the product
            // limits. The order returned from the chain is what callers then change and save.
            Order order = orderRepository.GetOrCreate(orderInfo.Order.Id, out isNew);
            return order
                .UpdateWith(orderInfo.Order.ToOrderState())
                .UpdateProductLimits(orderInfo.Limits.ToProductLimits());
        }

        protected void PushCommands(Order order)
        {
            // When the order has no pending commands, the queue is not touched, so no empty batch
            // is pushed.
            var list = order.DequeueCommands();
            if (!list.Any())
                return;

            requestQueue.Push(Name, order.Id, list);
        }

        protected void Save(Order order)
        {
            orderRepository.AddOrUpdate(order);
        }

        /// <summary>
        /// The queue is cast to IRequestQueue. An implementation that does not implement it makes
        /// this call throw InvalidCastException.
        /// </summary>
        protected void WaitUntilCurrentQueueIsDoneOrThrow(TimeSpan? timeout = null)
        {
            ((IRequestQueue)requestQueue).WaitUntilCurrentQueueIsDoneOrThrow(timeout);
        }
    }
}
