/*
 * Sends order updates, and empty orders are allowed. Online, the sender updates the order
 * synchronously, and any promocode in the returned footer is saved to the pool. Offline, a batch
 * holding the update and a promocode bind is built. For an order flagged IsAnonymousMa, a loyalty
 * request is added and the batch runs synchronously so the loyalty answer can be returned.
 * Otherwise the batch is queued, and only a locally built footer is returned.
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
    public class UpdateOrderOperation : OperationBase<OrderAndLimits, CheckinResult>
    {
        private readonly IFooterBuilder footerBuilder;
        private readonly PromocodePool pool;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator (null);

        public UpdateOrderOperation(BatchSender sender, PromocodePool pool, TimeSpan? syncTimeout, IFooterBuilder footerBuilder)
            : base(sender)
        {
            this.pool = pool;
            this.syncTimeout = syncTimeout;
            this.footerBuilder = footerBuilder;
        }

        public override CheckinResult DoRemote(OrderAndLimits orderAndLimits)
        {
            validator.Validate(orderAndLimits, true);
            var result = Sender.SendUpdateOrder(orderAndLimits, syncTimeout, footerBuilder);
            BatchResultHelper.TryParsePromocodeAndSaveToPool(pool, orderAndLimits.Order.Id, result.ChequeFooter);
            return result;
        }

        public override CheckinResult DoLocal(OrderAndLimits orderAndLimits)
        {
            validator.Validate(orderAndLimits, true);
            var batch = new Batch();
            batch.AddUpdateOrder(orderAndLimits);
            var promocode = batch.AddBindPromocodeIfNotReservedBefore(orderAndLimits.Order.Id, pool);
            if (orderAndLimits.IsAnonymousMa)
            {
                // The handle is kept so that its answer can be read once the batch has executed.
                var loyaltyCheckResult = batch.Add(new GetLoyaltyResultSubRequest(orderAndLimits.Order.Id));
                // Draining the queue first sends earlier queued work before this synchronous
                // batch. If the wait throws, nothing from this batch is sent.
                Sender.WaitUntilCurrentQueueIsDoneOrThrow();
                Sender.Execute(batch, syncTimeout);

                return new CheckinResult
                {
                    ChequeFooter = footerBuilder.CreateFooterWith(promocode),
                    LoyaltyResult = loyaltyCheckResult.GetAnswer()
                };
            }
            
            // Without the flag, the batch is queued and not awaited, so the result carries no
            // loyalty answer.
            Sender.ExecuteQueuedNoWait(batch, Name, orderAndLimits.Order.Id);

            return new CheckinResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(promocode)
            };
        }
    }
}
