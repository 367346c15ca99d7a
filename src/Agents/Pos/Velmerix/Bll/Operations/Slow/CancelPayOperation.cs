/*
 * Cancels a payment by queueing a cancel-pay subrequest built from the order and transaction ids.
 * The subrequest is keyed by the order id and is not awaited. Remote delegates to local, so online
 * and offline calls act the same.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class CancelPayOperation : OperationBase<CancelPayArgs, object>
    {
        public CancelPayOperation(BatchSender sender)
          : base(sender)
        {
        }

        public override object DoRemote(CancelPayArgs request)
        {
            return DoLocal(request);
        }

        public override object DoLocal(CancelPayArgs request)
        {
            Sender.ExecuteQueuedNoWait(new CancelPaySubRequest(request.OrderId, request.TransactionId), Name, request.OrderId);
            return null;
        }
    }
}
