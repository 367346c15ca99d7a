/*
 * Queues a reset subrequest for an order, passing along the flag that says whether the precheque
 * time is reset too, and does not wait for it. Remote calls delegate to the local path, which
 * returns null.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class ResetOperation : OperationBase<ResetArgs, object>
    {
        public ResetOperation(BatchSender sender) : base(sender)
        {
        }

        public override object DoRemote(ResetArgs request)
        {
            return DoLocal(request);
        }

        public override object DoLocal(ResetArgs request)
        {
            Sender.ExecuteQueuedNoWait(new ResetOrderSubRequest(request.OrderId, request.ResetPrechequeTime), Name, request.OrderId);
            return null;
        }
    }
}
