/*
 * Checks a guest into an order using magic codes, and works only online. DoRemote validates the
 * order and sends the checkin through SendCheckinWithMagicCodes with the footer builder and
 * timeout. It then applies the request's order and limits to the local order, refreshes the guest
 * from the returned user data, saves, and returns the server result. DoLocal always throws, so
 * there is no offline result for this operation.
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

    public class CheckinOfflinerWithMagicCodesOperation : OrderOfflinerOperationBase<CheckinWithMagicCodesArgs, DTO.CheckinResult>
    {
        private readonly OrderValidator validator = new OrderValidator();
        private IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncTimeout;
        private IGuestRepository guestRepository;
        private IOrganizationRepository organizationRepository;

        public CheckinOfflinerWithMagicCodesOperation(IFooterBuilder footerBuilder,
            BatchSender sender,
            CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository,
            IGuestRepository guestRepository,
            IOrganizationRepository organizationRepository, TimeSpan? syncTimeout)
            : base(requestQueue, orderRepository, sender)
        {
            this.footerBuilder = footerBuilder;
            this.syncTimeout = syncTimeout;
            this.organizationRepository = organizationRepository;
            this.guestRepository = guestRepository;
        }

        public override CheckinResult DoRemote(CheckinWithMagicCodesArgs request)
        {
            // The order is validated before any network call, so invalid input never reaches the
            // sender.
            validator.Validate(request.OrderAndLimits, true);

            var result = Sender.SendCheckinWithMagicCodes(request, footerBuilder, syncTimeout);
            // The local order is updated only after a successful send. It is saved but no commands
            // are pushed on this path.
            var order = CreateOrUpdate(request.OrderAndLimits)
                .TryUpdateGuestInOrder(guestRepository, result.UserData);
            Save(order);
            return result;
        }

        public override CheckinResult DoLocal(CheckinWithMagicCodesArgs request)
        {
            // A plain Exception is thrown rather than ThrowServiceUnavaliable or
            // BusinessException, so callers see a generic failure here.
            throw new Exception("Нет связи. Активация magic code в offline невозможна");
        }
    }
}
