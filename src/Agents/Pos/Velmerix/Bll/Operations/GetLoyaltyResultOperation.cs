/*
 * Gets an order's loyalty result, with an optional shortcut. When the operation is built with a
 * checkin repository, an order that has no recorded checkin counts as anonymous. Such an order
 * gets LoyaltyResult.Empty without any server call, in both remote and local mode.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetLoyaltyResultOperation: OperationBase<Guid, LoyaltyResult>
    {
        /// <summary>
        /// Stays null when the one-argument constructor is used, which turns the anonymous shortcut
        /// off.
        /// </summary>
        private readonly ICheckinRepository checkinRepository;

        public GetLoyaltyResultOperation(BatchSender sender) : base(sender)
        {
        }

        /// <summary>
        /// Быстрый режим: без чекина заказ анонимный, сервер не спрашиваем
        /// </summary>
        public GetLoyaltyResultOperation(BatchSender sender, ICheckinRepository checkinRepository) : base(sender)
        {
            this.checkinRepository = checkinRepository;
        }

        public override LoyaltyResult DoRemote(Guid orderId)
        {
            if (IsAnonymous(orderId))
            {
                return LoyaltyResult.Empty;
            }

            return Sender.Execute(new GetLoyaltyResultSubRequest(orderId)).GetAnswer();
        }

        public override LoyaltyResult DoLocal(Guid orderId)
        {
            // For example, if the repository has no checkin for the id, both paths return Empty.
            // With no repository, local mode always hands off to ThrowServiceUnavaliable.
            return IsAnonymous(orderId) ? LoyaltyResult.Empty : ThrowServiceUnavaliable();
        }

        private bool IsAnonymous(Guid orderId)
        {
            // The null check comes first, so HasCheckin is never called when no repository was
            // given.
            return checkinRepository != null && !checkinRepository.HasCheckin(orderId);
        }
    }
}
