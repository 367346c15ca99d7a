/*
 * Returns notifications for a set of order ids straight from the notifications repository, with no
 * server call. It implements the operation interface directly instead of using the sender-based
 * base class. The remote path simply delegates to the local one.
 */
using System;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetNotificationsOperation : IPosOperation<Guid[], Notification[]>
    {
        private readonly INotificationsRepository notificationsRepository;

        /// <summary>
        /// Starts true and changes only through SetAllowDoLocal.
        /// </summary>
        public bool IsAllowDoLocal { get; private set; } = true;

        public GetNotificationsOperation(INotificationsRepository notificationsRepository)
        {
            this.notificationsRepository = notificationsRepository;
        }

        public string Name
        {
            get { return OperationsHelper.GetName(this); }
        }

        public Guid? GlobalRequestId { get; set; }

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            IsAllowDoLocal = isAllowDoLocal;
        }

        public Notification[] DoRemote(Guid[] orderIds)
        {
            // Remote and local give the same result because both end in the repository read.
            return DoLocal(orderIds);
        }

        public Notification[] DoLocal(Guid[] orderIds)
        {
            var result = notificationsRepository.GetNotifications(orderIds);
            return result;
        }

        /// <summary>
        /// Begin and Finally do nothing here, since the operation keeps no per-call state.
        /// </summary>
        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
        }

        public void Finally(System.Exception e = null)
        {
        }
    }
}
