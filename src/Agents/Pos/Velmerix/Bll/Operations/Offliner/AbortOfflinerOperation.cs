/*
 * Aborts a stored order by id: marks it aborted, saves it and queues its commands, with remote and
 * local calls doing the same work.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    public class AbortOfflinerOperation : OrderOfflinerOperationBase<Guid, object>
    {
        public AbortOfflinerOperation(IOrderRepository orderRepository, CommandAndRequestQueue requestQueue, BatchSender sender)
            : base(requestQueue, orderRepository, sender) { }

        public override object DoRemote(Guid orderId)
        {
            // Remote calls run the local path unchanged.
            return DoLocal(orderId);
        }

        public override object DoLocal(Guid orderId)
        {
            var order = GetOrNull(orderId);
            // An unknown id is ignored; the result is null either way.
            if (order == null)
                return null;

            order.Abort();
            Save(order);
            PushCommands(order);
            return null;
        }
    }
}
