/*
 * Resets an order. DoRemote delegates to DoLocal, which resets and saves the local order if it
 * exists. In every case it then queues a ResetOrderSubRequest with the order id and the
 * ResetPrechequeTime flag on the sender. No commands are pushed from the order.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using Core;
    using Core.DalInterfaces;

    public class ResetOfflinerOperation : OrderOfflinerOperationBase<ResetArgs, object>
    {
        public ResetOfflinerOperation(BatchSender sender, CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository) : base(requestQueue, orderRepository, sender)
        {
        }

        public override object DoRemote(ResetArgs request)
        {
            return DoLocal(request);
        }

        public override object DoLocal(ResetArgs request)
        {
            var order = GetOrNull(request.OrderId);
            if (order != null)
            {
                // The local Reset takes no arguments, so ResetPrechequeTime does not affect the
                // local order here.
                order.Reset();
                Save(order);
            }

            // ResetPrechequeTime reaches only the queued sub-request. The request is sent whether
            // or not a local order was found.
            var subRequest = new ResetOrderSubRequest(request.OrderId, request.ResetPrechequeTime);
            Sender.ExecuteQueuedNoWait(subRequest, Name, request.OrderId);

            return null;
        }
    }
}
