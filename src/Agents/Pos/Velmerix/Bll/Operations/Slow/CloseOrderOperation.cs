/*
 * Closes an order. Online, the sender performs the close and returns the footer. Offline, one
 * queued batch carries the promocode bind, the bonus sum, the close time and the close itself, and
 * the footer is built locally from the returned promocode so a result exists without the service.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class CloseOrderOperation : OperationBase<CloseOrderArgs, CloseResult>
    {
        private readonly PromocodePool pool;
        private readonly IFooterBuilder footerBuilder;

        public CloseOrderOperation(BatchSender sender, PromocodePool pool, IFooterBuilder footerBuilder)
        : base(sender)
        {
            this.pool = pool;
            this.footerBuilder = footerBuilder;
        }

        public override CloseResult DoRemote(CloseOrderArgs request)
        {
            return Sender.SendCloseOrder(request, footerBuilder, Name);
        }

        public override CloseResult DoLocal(CloseOrderArgs request)
        {
            var batch = new Batch();

            var promocode = batch.AddBindPromocodeIfNotReservedBefore(request.OrderId, pool);

            // The whole sum for bonuses is assigned to a single wallet with the code "bonus".
            var walletSums = new[]
            {
                new WalletSumForBonus() { WalletCode = "bonus", Sum = request.SumForBonus }
            };

            // The close time comes from the local clock when the batch is built, not when it
            // reaches the server. The close subrequest is added after the bonus sum and the time.
            batch.Add(new SetSumForBonusesSubRequest(request.OrderId, walletSums),
                new SetCloseTimeSubRequest(request.OrderId, DateTimeOffset.Now),
                new CloseOrderSubRequest(request.OrderId));

            Sender.ExecuteQueuedNoWait(batch, Name, request.OrderId);

            return new CloseResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(promocode)
            };
        }
    }
}
