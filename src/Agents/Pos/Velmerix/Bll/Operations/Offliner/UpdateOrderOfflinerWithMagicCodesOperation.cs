/*
 * Order update that activates magic codes and works only online. DoRemote sends the order, its
 * limits and the codes through SendUpdateOrderWithMagicCodes, then copies the response's guest and
 * footer promocode into the stored order and saves it. DoLocal always throws. Unlike
 * UpdateOrderOfflinerOperation, it applies no guest or table-number check before sending.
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
    public class UpdateOrderOfflinerWithMagicCodesOperation : OrderOfflinerOperationBase<UpdateOrderWithMagicCodesArgs, CheckinResult>
    {
        private readonly PromocodePool pool;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator(null);
        private readonly IFooterBuilder footerBuilder;
        private readonly IGuestRepository guestRepository;
        private readonly IOrganizationRepository organizationRepository;

        public UpdateOrderOfflinerWithMagicCodesOperation(BatchSender sender, ICommandAndRequestQueue requestQueue, IOrderRepository orderRepository, PromocodePool pool, TimeSpan? syncTimeout, IFooterBuilder footerBuilder, IGuestRepository guestRepository, IOrganizationRepository organizationRepository)
            : base(requestQueue, orderRepository, sender)
        {
            this.pool = pool;
            this.syncTimeout = syncTimeout;
            this.footerBuilder = footerBuilder;
            this.guestRepository = guestRepository;
            this.organizationRepository = organizationRepository;
        }

        public override CheckinResult DoRemote(UpdateOrderWithMagicCodesArgs request)
        {
            validator.Validate(request.OrderAndLimits, true);

            // A stored order takes priority over the request; only a missing order is created from
            // it.
            var order = GetOrNull(request.OrderAndLimits.Order.Id) ?? CreateOrUpdate(request.OrderAndLimits);

            if (order.IsLocalOnly)
            {
                // DoLocal always throws, so a local-only order can never receive magic codes.
                return DoLocal(request);
            }

            // Sent for every order that is not local-only, whether or not it has a guest or a
            // table number.
            var response = Sender.SendUpdateOrderWithMagicCodes(request, syncTimeout, footerBuilder);

            order
                .UpdateWith(request.OrderAndLimits.Order.ToOrderState())
                .UpdateProductLimits(request.OrderAndLimits.Limits.ToProductLimits())
                .TryUpdateGuestInOrder(guestRepository, response.UserData);

            // A promocode parsed from the footer is bound to the order; an empty parse keeps any
            // earlier binding.
            var promocode = response.ChequeFooter.TryParsePromocode();
            if (!promocode.IsEmpty)
            {
                order.BindPromocode(promocode);
            }

            // If sending failed, this point is never reached, so the order is saved only after a
            // successful server response.
            Save(order);

            return response;
        }

        public override CheckinResult DoLocal(UpdateOrderWithMagicCodesArgs request)
        {
            // The message says there is no connection and that magic code activation is impossible
            // offline. Any caller that falls back to DoLocal gets this exception instead of a
            // result.
            throw new Exception("Нет связи. Активация magic code в offline невозможна");
        }
    }
}
