/*
 * Aborts an order by queueing an abort subrequest keyed by the order id, without waiting for it to
 * run. The remote path delegates to the local one, so both behave the same and return null.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class AbortOperation : OperationBase<Guid, object>
    {
        public AbortOperation(BatchSender sender) : base(sender)
        {
        }

        public override object DoRemote(Guid orderId)
        {
            return DoLocal(orderId);
        }

        public override object DoLocal(Guid orderId)
        {
            Sender.ExecuteQueuedNoWait(new AbortOrderSubRequest(orderId), Name, orderId);
            return null;
        }
    }
}
