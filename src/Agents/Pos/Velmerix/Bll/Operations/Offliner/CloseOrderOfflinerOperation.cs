/*
 * Closes an order. DoRemote sends the close to the server only for orders that are unknown
 * locally, or that are not local-only and have updates or a guest. For a known order on that path,
 * it also closes and saves the local copy. Every other known order falls through to DoLocal, even
 * on the remote path. DoLocal requires a known order, ensures it has a promocode, closes it with
 * the current time and bonus sum, saves it and pushes its commands. It then returns a footer built
 * from the promocode and an empty loyalty result.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    public class CloseOrderOfflinerOperation : OrderOfflinerOperationBase<CloseOrderArgs, CloseResult>
    {
        private readonly PromocodePool pool;
        private readonly IFooterBuilder footerBuilder;

        public CloseOrderOfflinerOperation(BatchSender sender,
            Core.CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository,
            PromocodePool pool,
            IFooterBuilder footerBuilder)
            : base(requestQueue, orderRepository, sender)
        {
            this.pool = pool;
            this.footerBuilder = footerBuilder;
        }

        public override CloseResult DoRemote(CloseOrderArgs request)
        {
            var order = GetOrNull(request.OrderId);

            if (order == null)
            {
                // An order with no local copy can only be closed on the server, so the result is
                // returned without touching local storage.
                return Sender.SendCloseOrder(request, footerBuilder, Name);
            }

            // Example: a synced order with no updates and no guest skips the send and is closed
            // through DoLocal. A local-only order also goes to DoLocal, whatever its updates or
            // guest.
            if (!order.IsLocalOnly)
            {
                if (order.HasUpdates || order.Guest != null)
                {
                    CloseResult result = Sender.SendCloseOrder(request, footerBuilder, Name);
                    // The local close happens after the send succeeds, with the same SumForBonus.
                    // No commands are pushed on this path.
                    order.Close(DateTimeOffset.Now, request.SumForBonus);
                    Save(order);
                    return result;
                }
            }
            //работаем в оффлайне
            return DoLocal(request);
        }

        public override CloseResult DoLocal(CloseOrderArgs request)
        {
            var order = GetOrNull(request.OrderId);
            if (order == null)
            {
                // Offline, an unknown order cannot be closed, so it is rejected with a
                // BusinessException.
                throw new BusinessException(Name, "Неизвестный заказ");
            }

            if (order.Promocode.IsEmpty)
            {
                // A promocode is reserved only if none is bound yet, so a code obtained earlier,
                // for example at precheque, is kept on the cheque.
                order.BindPromocode(pool.TryReserve(order.Id));
            }

            order.Close(DateTimeOffset.Now, request.SumForBonus);
            Save(order);
            PushCommands(order);
            // Offline close has no loyalty calculation, so LoyaltyResult.Empty is returned
            // alongside the footer.
            var result = new CloseResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(order.Promocode),
                LoyaltyResult = LoyaltyResult.Empty
            };
            return result;
        }
    }
}
