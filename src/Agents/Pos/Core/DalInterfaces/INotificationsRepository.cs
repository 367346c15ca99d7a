/*
 * Reads notifications for a set of orders, and replaces them by deleting those that match a filter
 * before inserting new ones.
 */
using System;
using System.Collections.Generic;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.Core.DalInterfaces
{
    public interface INotificationsRepository
    {
        Notification[] GetNotifications(Guid[] orderIds);
        void DeleteNotificationsThenInsert(NotificationsFilter removalFiter, IEnumerable<Notification> newNotifications);
    }
}
