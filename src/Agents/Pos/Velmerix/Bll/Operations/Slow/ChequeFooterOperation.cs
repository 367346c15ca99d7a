/*
 * Produces the cheque footer for an order. Online, the sender builds the footer synchronously.
 * Offline, the footer is built locally from the promocode returned by the pool helper, and any
 * binding that helper added is queued for later delivery without waiting.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class ChequeFooterOperation : OperationBase<IWithOrderId, ChequeFooterResult>
    {
        private readonly PromocodePool promocodePool;
        private readonly IFooterBuilder footerBuilder;


        public ChequeFooterOperation(BatchSender sender, PromocodePool promocodePool, IFooterBuilder footerBuilder) : base(sender)
        {
            this.promocodePool = promocodePool;
            this.footerBuilder = footerBuilder;
        }

        public override ChequeFooterResult DoRemote(IWithOrderId request)
        {
            return Sender.SendChequeFooter(request.OrderId, footerBuilder, Name);
    }

        public override ChequeFooterResult DoLocal(IWithOrderId request)
        {
            var orderId = request.OrderId;
            var batch = new Batch();
            var promocode = batch.AddBindPromocodeIfNotReservedBefore(orderId, promocodePool);

            // The bind helper may add nothing, leaving the batch empty. An empty batch is not
            // queued, but the footer is still built from whatever promocode the helper returned.
            if (!batch.IsEmpty) Sender.ExecuteQueuedNoWait(batch, Name, orderId);

            return new ChequeFooterResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(promocode)
            };
        }
    }
}
