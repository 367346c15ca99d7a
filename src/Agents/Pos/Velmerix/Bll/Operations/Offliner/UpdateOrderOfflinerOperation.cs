/*
 * Order update with an offline fallback. DoRemote sends the update only when the stored order may
 * reach the server, then copies the response's guest and footer promocode into that order and
 * saves it. Otherwise, or when DoLocal is called directly, the order is rebuilt from the request,
 * given a pooled promocode if it has no guest, saved, and its commands are queued. The result is
 * then built locally. Both paths validate first.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    public class UpdateOrderOfflinerOperation : OrderOfflinerOperationBase<OrderAndLimits, CheckinResult>
    {
        private readonly PromocodePool pool;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator(null);
        private readonly IFooterBuilder footerBuilder;
        private readonly IGuestRepository guestRepository;
        private readonly IOrganizationRepository organizationRepository;

        public UpdateOrderOfflinerOperation(
            BatchSender sender,
            ICommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository,
            PromocodePool pool,
            TimeSpan? syncTimeout,
            IFooterBuilder footerBuilder,
            IGuestRepository guestRepository,
            IOrganizationRepository organizationRepository)
            : base(requestQueue, orderRepository, sender)
        {
            this.pool = pool;
            this.syncTimeout = syncTimeout;
            this.footerBuilder = footerBuilder;
            this.guestRepository = guestRepository;
            this.organizationRepository = organizationRepository;
        }

        public override CheckinResult DoRemote(OrderAndLimits request)
        {
            validator.Validate(request, true);

            // An order already in storage is used as it is, and only a missing one is created from
            // the request, so the checks below see the stored IsLocalOnly and Guest.
            var order = GetOrNull(request.Order.Id) ?? CreateOrUpdate(request);

            //если локальный, то нет смысла обращаться к серверу, он
            //об этом знать не может
            if (order.IsLocalOnly)
            {
                return DoLocal(request);
            }

            //если заказ локальный, то так и делаем
            if (order.Guest == null)
            {
                // Определяем, что клиент искал карте скидки и заказ локальный, если стол нету или он равен нулю
                if (string.IsNullOrEmpty(request.Order.TableNumber) || request.Order.TableNumber == "0")
                {
                    // Without a guest, an empty table number or "0" keeps the update local. For
                    // example, TableNumber "12" with no guest still goes to the server, as does
                    // any order that has a guest.
                    return DoLocal(request);
                }
            }

            // If sending throws, the updates and the save below are skipped.
            var response = Sender.SendUpdateOrder(request, syncTimeout, footerBuilder);

            // The order and its limits follow the request, while the guest comes from the server's
            // UserData.
            order
                .UpdateWith(request.Order.ToOrderState())
                .UpdateProductLimits(request.Limits.ToProductLimits())
                .TryUpdateGuestInOrder(guestRepository, response.UserData);

            // A promocode parsed from the server footer is bound to the order; an empty parse
            // leaves any earlier binding in place.
            var promocode = response.ChequeFooter.TryParsePromocode();
            if (!promocode.IsEmpty)
            {
                order.BindPromocode(promocode);
            }

            // The remote path saves but does not call PushCommands; only DoLocal queues commands.
            Save(order);

            return response;
        }

        public override CheckinResult DoLocal(OrderAndLimits orderAndLimits)
        {
            validator.Validate(orderAndLimits, true);

            var order = CreateOrUpdate(orderAndLimits);

            //если был привязан клиент, то бонус не делается
            if (order.Guest == null)
            {
                //если промокод уже привязан, то он возвращается
                //неважно, привязан он правильно или нет
                if (order.Promocode.IsEmpty)
                {
                    // A code is reserved against the order id only for a guestless order with no
                    // code bound yet, so repeated local updates keep the first code. An empty
                    // reservation leaves the order without one.
                    var promocode = pool.TryReserve(order.Id);

                    if (!promocode.IsEmpty)
                    {
                        order.BindPromocode(promocode);
                    }
                }
            }

            Save(order);

            PushCommands(order);

            // The result of GetOrNull goes to ToCheckinResult without a null check.
            var organization = organizationRepository.GetOrNull();

            return order.ToCheckinResult(organization, footerBuilder);
        }
    }
}
