/*
 * Builds a precheque for an order. DoRemote validates the order, which must not be empty, and
 * creates or updates the local copy. It falls back to DoLocal when the order has neither a guest
 * nor a chosen table. Otherwise it sends the precheque with any already reserved promocode, stamps
 * the precheque time, refreshes the guest, binds a promocode parsed from the returned footer and
 * saves. DoLocal reserves a promocode if none is bound, stamps the time, saves, pushes commands
 * and builds the footer from the order's promocode.
 */
using System;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using ApiV2.ApiClient.Batching;
    using Core;

    public class PrechequeOfflinerOperation : OrderOfflinerOperationBase<OrderAndLimits, CheckinResult>
    {
        private readonly PromocodePool pool;
        private readonly IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncTimeout;
        private readonly IGuestRepository guestRepository;
        private readonly OrderValidator validator = new OrderValidator();

        public PrechequeOfflinerOperation(
            BatchSender sender,
            ICommandAndRequestQueue queue,
            IOrderRepository orderRepository,
            IGuestRepository guestRepository,
            PromocodePool pool,
            IFooterBuilder footerBuilder,
            TimeSpan? syncTimeout)
            : base(queue, orderRepository, sender)
        {
            this.validator = validator;
            this.pool = pool;
            this.footerBuilder = footerBuilder;
            this.syncTimeout = syncTimeout;
            this.guestRepository = guestRepository;
        }

        public override CheckinResult DoRemote(OrderAndLimits request)
        {
            validator.Validate(request, allowEmptyOrder:false);
            var order = CreateOrUpdate(request);
            // Example: Guest null and TableNumber "0" or empty goes to DoLocal. A guest, or
            // TableNumber "5", goes to the server. On fallback, DoLocal validates and applies
            // CreateOrUpdate again.
            if (order.Guest == null && (string.IsNullOrEmpty(request.Order.TableNumber) || request.Order.TableNumber == "0")) // стол не выбран
            {
                return DoLocal(request);
            }
            // TryGetReserved only reads a reservation made earlier for this order id. Unlike
            // DoLocal, it never reserves a new code.
            var orderPromocode = pool.TryGetReserved(request.Order.Id);

            var result = Sender
                .SendPrecheque(request, orderPromocode, footerBuilder, syncTimeout);
            order
                .SetPrechequeTime(DateTimeOffset.Now)
                .TryUpdateGuestInOrder(guestRepository, result.UserData);
            // The footer returned by the server may carry a promocode. It replaces the bound one
            // only when parsing yields a non-empty code.
            var promocode = BatchResultHelper.TryParsePromocode(result.ChequeFooter);
            if (!promocode.IsEmpty)
            {
                order.BindPromocode(promocode);
            }
            // The remote path saves the order but pushes no commands.
            Save(order);

            return result;
        }

        public override CheckinResult DoLocal(OrderAndLimits orderAndLimits)
        {
            validator.Validate(orderAndLimits, allowEmptyOrder:false);
            var order = CreateOrUpdate(orderAndLimits);
            // The promocode is reserved only when none is bound, so repeated prechequeing keeps
            // the same code.
            if (order.Promocode.IsEmpty)
            {
                order.BindPromocode(pool.TryReserve(order.Id));
            }

            order.SetPrechequeTime(DateTimeOffset.Now);
            Save(order);
            PushCommands(order);
            var result = new CheckinResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(order.Promocode)
            };
            return result;
        }
    }
}
