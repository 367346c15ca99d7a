/*
 * Resets a closed order. DoRemote delegates to DoLocal, which resets and saves the local order if
 * it exists. In every case it then queues a ResetClosedOrderSubRequest on the sender by order id.
 * No commands are pushed from the order.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using System;
    using Core;
    using Core.DalInterfaces;

    public class ResetClosedOfflinerOperation : OrderOfflinerOperationBase<Guid, object>
    {
        public ResetClosedOfflinerOperation(BatchSender sender, CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository) : base(requestQueue, orderRepository, sender)
        {
        }

        public override object DoRemote(Guid orderId)
        {
            return DoLocal(orderId);
        }

        public override object DoLocal(Guid orderId)
        {
            var order = GetOrNull(orderId);
            if (order != null)
            {
                order.Reset();
                Save(order);
            }

            // The sub-request is queued even when there is no local order, so the server side is
            // reset regardless.
            var subRequest = new ResetClosedOrderSubRequest(orderId);
            Sender.ExecuteQueuedNoWait(subRequest, Name, orderId);

            return null;
        }
    }
}
