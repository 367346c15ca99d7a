/*
 * Closes an order by executing a single close subrequest through the sender and returns null. When
 * the service is unavailable, the local path throws instead of queueing the close.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class SimpleCloseOperation : OperationBase<Guid, object>
    {
        public SimpleCloseOperation(BatchSender sender) : base(sender)
        {
        }

        public override object DoRemote(Guid orderId)
        {
            Sender.Execute(new CloseOrderSubRequest(orderId));

            return null;
        }

        public override object DoLocal(Guid orderId)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
