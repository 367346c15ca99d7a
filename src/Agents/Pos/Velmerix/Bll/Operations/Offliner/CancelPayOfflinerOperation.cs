/*
 * Cancels a payment on an order. DoRemote simply calls DoLocal. If the order is stored locally,
 * CancelPay is applied to it, the order is saved and its commands are pushed. Otherwise a cancel
 * sub-request is queued on the sender instead.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using Core.DalInterfaces;

    public class CancelPayOfflinerOperation : OrderOfflinerOperationBase<CancelPayArgs, object>
    {
        public CancelPayOfflinerOperation(IOrderRepository orderRepository,
            Core.ICommandAndRequestQueue requestQueue,
            BatchSender sender)
            : base(requestQueue, orderRepository, sender)
        {
        }

        public override object DoRemote(CancelPayArgs request)
        {
            return DoLocal(request);
        }

        public override object DoLocal(CancelPayArgs request)
        {
            var order = GetOrNull(request.OrderId);
            if (order == null)
            {
                // With no local order there is nothing to change, so the cancel goes straight to
                // the sender's queue, keyed by the order id and carrying the transaction id.
                // Nothing is saved or pushed in this case.
                Sender.ExecuteQueuedNoWait(new CancelPaySubRequest(request.OrderId, request.TransactionId), Name,
                    request.OrderId);
                return null;
            }

            order.CancelPay();
            Save(order);
            PushCommands(order);

            return null;
        }
    }
}
