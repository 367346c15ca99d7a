/*
 * Builds a precheque for an order. Both paths validate the order and reject an empty one. Online,
 * the promocode the pool returns for the order is passed to the sender, and any promocode parsed
 * from the returned footer is saved back into the pool. Offline, one batch that updates the order,
 * binds a promocode and stamps the precheque time is queued, and the footer is built locally.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class PrechequeOperation : OperationBase<OrderAndLimits, CheckinResult>
    {
        private readonly PromocodePool pool;
        private readonly IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator(null);

        public PrechequeOperation(BatchSender sender, PromocodePool pool, IFooterBuilder footerBuilder, TimeSpan? syncTimeout)
          : base(sender)
        {
            this.pool = pool;
            this.footerBuilder = footerBuilder;
            this.syncTimeout = syncTimeout;
        }

        public override CheckinResult DoRemote(OrderAndLimits request)
        {
            validator.Validate(request, false);
            var promocode = pool.TryGetReserved(request.Order.Id);
            var result = Sender.SendPrecheque(request, promocode, footerBuilder, syncTimeout);

            // This keeps the pool aligned with the footer the server produced, so later pool
            // lookups for the same order id can see that promocode.
            BatchResultHelper.TryParsePromocodeAndSaveToPool(pool, request.Order.Id, result.ChequeFooter);
            return result;
        }

        public override CheckinResult DoLocal(OrderAndLimits orderAndLimits)
        {
            validator.Validate(orderAndLimits, false);
            var batch = new Batch();

            batch.AddUpdateOrder(orderAndLimits);
            var promocode = batch.AddBindPromocodeIfNotReservedBefore(orderAndLimits.Order.Id, pool);
            // The precheque time comes from the local clock at queue time and is added after the
            // order update and the promocode bind.
            batch.Add(new SetPrechequeTimeSubRequest(orderAndLimits.Order.Id, DateTimeOffset.Now));
            Sender.ExecuteQueuedNoWait(batch, Name, orderAndLimits.Order.Id);

            return new CheckinResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(promocode)
            };
        }
    }
}
