using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core.DalInterfaces;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    /// <summary>
    /// Гость, привязанный к заказу (null - заказ без гостя)
    /// </summary>
    public class GetUserBindedToOrderOperation : OperationBase<Guid, UserData>
    {
        private readonly ICheckinRepository checkinRepository;

        public GetUserBindedToOrderOperation(BatchSender sender) : base(sender)
        {
        }

        /// <summary>
        /// Быстрый режим: без чекина заказ анонимный, сервер не спрашиваем
        /// </summary>
        public GetUserBindedToOrderOperation(BatchSender sender, ICheckinRepository checkinRepository) : base(sender)
        {
            this.checkinRepository = checkinRepository;
        }

        public override UserData DoRemote(Guid orderId)
        {
            if (IsAnonymous(orderId))
            {
                return null;
            }

            return Sender.Execute(new GetUserBindedToOrderSubRequest(orderId)).GetAnswer();
        }

        public override UserData DoLocal(Guid orderId)
        {
            return IsAnonymous(orderId) ? null : ThrowServiceUnavaliable();
        }

        private bool IsAnonymous(Guid orderId)
        {
            return checkinRepository != null && !checkinRepository.HasCheckin(orderId);
        }
    }
}
