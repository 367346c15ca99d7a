/*
 * Persists notifications as rows that hold ids as strings and user data and content as JSON text.
 * NotificationConverter maps between the DTO and the stored row in both directions.
 * GetNotifications reads either every row or the rows for a set of orders.
 * DeleteNotificationsThenInsert removes the rows matching a filter and adds the new ones in the
 * same context, and commits both with one SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Core.Dal.StoredItems;
using Agents.Pos.Core.DalInterfaces;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;
using Agents.Pos.Common;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class NotificationsRepository : INotificationsRepository
    {
        private readonly DbContextFactory contextFactory;

        public NotificationsRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        public Notification[] GetNotifications(Guid[] orderIds = null)
        {
            // A null array means all notifications, while an empty array means none and returns
            // without opening a context.
            if (orderIds != null && !orderIds.Any())
            {
                return new Notification[0];
            }

            using (var context = this.contextFactory.Create("GetNotifications"))
            {
                if (orderIds == null)
                {
                    // This path applies no ordering, unlike the per-order path below, and
                    // AsEnumerable lets ToDto run in memory.
                    return context.Notifications
                                  .AsEnumerable()
                                  .Select(n => n.ToDto())
                                  .ToArray();
                }
                
                // Stored OrderId values are the Guid's default string form written by ToStored, so
                // the keys are converted the same way before Contains is applied.
                var ids = orderIds.Select(o => o.ToString())
                                  .ToArray();

                // Per-order results are returned oldest first by CreatedOn.
                return context.Notifications
                              .Where(n => ids.Contains(n.OrderId))
                              .OrderBy(n => n.CreatedOn)
                              .Select(n => n.ToDto())
                              .ToArray();
            }
        }

        /// <summary>
        /// A filter with neither order ids nor types matches every row, so every stored
        /// notification is removed before the new ones are added. Because removal and insertion are
        /// saved together, the deletes and inserts are committed by a single SaveChanges call.
        /// </summary>
        public void DeleteNotificationsThenInsert(NotificationsFilter removalFiter, IEnumerable<Notification> newNotifications)
        {
            using (var context = this.contextFactory.Create("DeleteNotificationsThenInsert"))
            {
                var removeQuery = QueryNotifications(context.Notifications, removalFiter);
                context.Notifications.RemoveRange(removeQuery);

                var storedNew = newNotifications.Select(n => n.ToStored());
                context.Notifications.AddRange(storedNew);

                context.SaveChanges();
            }
        }

        /// <summary>
        /// Each criterion narrows the query only when it is non-null and non-empty. When both are
        /// set they combine as AND, so a row must match an order id and a type.
        /// </summary>
        private IQueryable<NotificationStoredItem> QueryNotifications(IQueryable<NotificationStoredItem> storedItems,
                                                                     NotificationsFilter filter)
        {
            var query = storedItems;
            if (filter.OrderIds != null && filter.OrderIds.Length > 0) {
                query = query.Where(n => filter.OrderIds.Contains(n.OrderId));
            }

            if (filter.NotificationTypes != null && filter.NotificationTypes.Length > 0) {
                query = query.Where(n => filter.NotificationTypes.Contains(n.NotificationType));
            }

            return query;
        }
    }

    public static class NotificationConverter
    {
        /// <summary>
        /// A null OrderId stays null in the row, and UserData and Content are stored as JSON text.
        /// </summary>
        public static NotificationStoredItem ToStored(this Notification dto)
        {
            return new NotificationStoredItem
            {
                Id = dto.Id.ToString(),
                OrderId = dto.OrderId?.ToString(),
                CreatedOn = dto.CreatedOn,
                UserData = JsonHelper.Serialize(dto.UserData),
                NotificationType = dto.NotificationType,
                Message = dto.Message,
                Content = JsonHelper.Serialize(dto.Content)
            };
        }

        public static Notification ToDto(this NotificationStoredItem bo)
        {
            object content = null;
            // Content is typed only for NotificationType 1, which is read as PaymentNotification,
            // and every other type gets null content.
            switch (bo.NotificationType)
            {
                case 1:
                    content = JsonHelper.Deserialize<PaymentNotification>(bo.Content);
                    break;
            }
            // A null or empty UserData column gives null user data instead of deserializing.
            var userData = string.IsNullOrEmpty(bo.UserData) ? null : JsonHelper.Deserialize<UserData>(bo.UserData);
            // Guid.Parse throws on a malformed Id, while an OrderId that is null or not a Guid
            // becomes null through TryParse.
            var result = new Notification(content)
            {
                Id = Guid.Parse(bo.Id),
                OrderId = Guid.TryParse(bo.OrderId, out var orderId) ? orderId : (Guid?)null,
                CreatedOn = bo.CreatedOn,
                UserData = userData,
                NotificationType = bo.NotificationType,
                Message = bo.Message
            };
            return result;
        }
    }
}
