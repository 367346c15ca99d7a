/*
 * Checks a guest into an order. DoRemote validates the order, sends the checkin through Sender and
 * returns the server's result. It then creates or updates the local copy of the order and
 * refreshes its guest from the returned user data before saving. DoLocal resolves the guest only
 * from the local guest repository and checks it into the order. It then saves the order, pushes
 * the resulting commands and builds the result from the order, the organization and the footer
 * builder. DoLocal fails through ThrowServiceUnavaliable when the guest cannot be resolved
 * locally.
 */
using System;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using ApiV2.ApiClient.Batching;
    using Core.DalInterfaces;
    using Core.Models;
    using Core.ValueObjects;

    public class CheckinOfflinerOperation : OrderOfflinerOperationBase<CheckinArgs, Operations.DTO.CheckinResult>
    {
        private readonly OrderValidator validator = new OrderValidator();
        private IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncTimeout;
        private IGuestRepository guestRepository;
        private IOrganizationRepository organizationRepository;

        public CheckinOfflinerOperation(IFooterBuilder footerBuilder,
            BatchSender sender,
            Core.CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository,
            IGuestRepository guestRepository,
            IOrganizationRepository organizationRepository, TimeSpan? syncTimeout)
            : base(requestQueue, orderRepository, sender)
        {
            this.footerBuilder = footerBuilder;
            this.validator = validator;
            this.syncTimeout = syncTimeout;
            this.organizationRepository = organizationRepository;
            this.guestRepository = guestRepository;
        }

        public override CheckinResult DoRemote(CheckinArgs request)
        {
            // Validation runs before the send, so an order that fails validation never reaches
            // Sender and no local state is written.
            validator.Validate(request.OrderAndLimits, true);

            var result = Sender.SendCheckin(request, footerBuilder, syncTimeout);
            // The local order is updated only after SendCheckin returns. If the send throws, the
            // local copy is left unchanged.
            var order = CreateOrUpdate(request.OrderAndLimits)
                .TryUpdateGuestInOrder(guestRepository, result.UserData);
            Save(order);
            return result;
        }

        public override CheckinResult DoLocal(CheckinArgs request)
        {
            // Only guest-search credentials can be resolved offline. Any other auth type, or a
            // null Auth, makes the `as` cast yield null and ends in ThrowServiceUnavaliable.
            var remoteCredential = request.Auth as GuestSearchAuthMethod;
            if (remoteCredential == null)
                ThrowServiceUnavaliable();

            validator.Validate(request.OrderAndLimits, true);

            var guestSearchMethod = remoteCredential.ToSearchMethod();
            // hasMagicCode is filled by the lookup and passed unchanged into Checkin.
            var guest = guestRepository.GetOrNullBy(guestSearchMethod, out var hasMagicCode);
            if (guest == null)
            {
                ThrowServiceUnavaliable();
            }
            // CreateOrUpdate first applies the request's order state and limits, so Checkin works
            // on the current order contents.
            var order = CreateOrUpdate(request.OrderAndLimits)
                .Checkin(guest, guestSearchMethod, hasMagicCode);
            Save(order);
            PushCommands(order);
            // The organization may be null, because it comes from GetOrNull. It is passed to
            // ToCheckinResult as is.
            var organization = organizationRepository.GetOrNull();
            return order.ToCheckinResult(organization, footerBuilder);
        }
    }
}
