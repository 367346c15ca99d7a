/*
 * Notification fetch that never contacts the server: both paths read the notifications repository
 * for the given order ids. Every order named by a returned notification is then registered as
 * checked in, which feeds the HasCheckin check that the fast operations rely on.
 */
using System;
using System.Linq;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.Velmerix.Bll.Operations.Fast
{
    public class GetNotificationsFastOperation : IPosOperation<Guid[], Notification[]>
    {
        private readonly INotificationsRepository notificationsRepository;
        private readonly ICheckinRepository checkinRepository;

        public bool IsAllowDoLocal { get; private set; } = true;

        public GetNotificationsFastOperation(
            INotificationsRepository notificationsRepository,
            ICheckinRepository checkinRepository)
        {
            this.notificationsRepository = notificationsRepository;
            this.checkinRepository = checkinRepository;
        }

        public Guid? GlobalRequestId { get; set; }

        public string Name => OperationsHelper.GetName(this);

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            IsAllowDoLocal = isAllowDoLocal;
        }

        /// <summary>
        /// Remote and local are identical here.
        /// </summary>
        public Notification[] DoRemote(Guid[] orderIds)
        {
            return DoLocal(orderIds);
        }

        public Notification[] DoLocal(Guid[] orderIds)
        {
            Notification[] result = notificationsRepository.GetNotifications(orderIds);

            // Notifications with a null OrderId are skipped. An empty result still calls
            // RegistrateCheckin, with an empty array.
            checkinRepository.RegistrateCheckin(
                result
                .Where(n => n.OrderId.HasValue)
                .Select(n => n.OrderId.Value)
                .ToArray());

            return result;
        }

        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
        }

        public void Finally(Exception e = null)
        {
        }
    }
}
