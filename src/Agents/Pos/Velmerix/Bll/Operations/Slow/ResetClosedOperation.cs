/*
 * Queues a reset-closed subrequest for an order, keyed by its id, and does not wait for it. The
 * remote path simply calls the local one, so both behave the same and return null.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class ResetClosedOperation : OperationBase<Guid, object>
    {
        public ResetClosedOperation(BatchSender sender) : base(sender)
        {
        }

        public override object DoRemote(Guid orderId)
        {
            return DoLocal(orderId);
        }

        public override object DoLocal(Guid orderId)
        {
            Sender.ExecuteQueuedNoWait(new ResetClosedOrderSubRequest(orderId), Name, orderId);
            return null;
        }
    }
}
