/*
 * Polling job that fetches notifications newer than the last check time and stores them. Each Do
 * sends lastCheckTime and, on success, moves it to the server's CheckTime. If the send fails, an
 * error result is returned and the time stays put, so the next run asks for the same window. Order
 * ids from new notifications are registered as checkins, then stored notifications for those
 * orders are replaced.
 */
namespace Agents.Pos.Velmerix.Bll.Jobs
{
    using System;
    using System.Linq;
    using Agents.Pos.ApiV2.ApiClient;
    using Agents.Pos.ApiV2.ApiClient.Client;
    using Agents.Pos.ApiV2.ApiClient.Exceptions;
    using Agents.Pos.Core;
    using Agents.Pos.Core.DalInterfaces;
    using Agents.TinyWorker;
    using NLog;
    using global::Pos.Api.v2.Contracts.Notifications;

    public class GetFastNotificationsJob : IJob
    {
        private readonly IPosApiClient client;
        private readonly INotificationsRepository notificationRepository;
        private readonly ICheckinRepository checkinRepository;
        /// <summary>
        /// The first request uses DateTime.MinValue. The field is kept between Do calls on the same
        /// instance.
        /// </summary>
        private DateTime lastCheckTime = DateTime.MinValue;

        public GetFastNotificationsJob(
            IPosApiClient client,
            INotificationsRepository notificationRepository,
            ICheckinRepository checkinRepository)
        {
            this.client = client;
            this.notificationRepository = notificationRepository ?? throw new ArgumentNullException(nameof(notificationRepository));
            // The checkin repository may be null; UpdateDbWith then skips checkin registration.
            this.checkinRepository = checkinRepository;
        }

        public JobResult Do()
        {
            var requestCheckTimeString = this.lastCheckTime.ToString("yyyy-MM-dd HH:mm:ss[fff]");
            var request = Requests.GetGetNotificationsRequest(this.lastCheckTime);

            NotificationsResult notificationResult;
            try
            {
                notificationResult = this.client.Send<NotificationsResult>(request);
            }
            catch (Exception ex)
            {
                return JobResult.Error("Load notifications failed: " + ExceptionHelper.GetErrorString(ex));
            }

            var notifications = notificationResult.Notifications;
            // An empty batch still moves the check time forward, so the same window is not asked
            // for again.
            if (!notifications.Any())
            {
                lastCheckTime = notificationResult.CheckTime;
                return JobResult.Nothing;
            }

            // Storage runs before the time is advanced, so an exception here leaves lastCheckTime
            // unchanged.
            this.UpdateDbWith(notifications);
            lastCheckTime = notificationResult.CheckTime;

            var responseCheckTimeString = this.lastCheckTime.ToString("yyyy-MM-dd HH:mm:ss[fff]");
            var message = $"Loaded {notifications.Length} notifications from server. " +
                          $"RequestTime = {requestCheckTimeString} responseTime = {responseCheckTimeString}";

            return JobResult.Info(message);
        }

        private void UpdateDbWith(Notification[] newNotifications)
        {
            // Only notifications that carry an order id count, and each id appears once.
            var orderIds = newNotifications.Where(item => item.OrderId.HasValue)
                .Select(item => item.OrderId.Value)
                .Distinct()
                .ToArray();

            this.checkinRepository?.RegistrateCheckin(orderIds);

            // Stored notifications matching these orders with type code 1 are deleted. The new
            // ones are then inserted, except cancelling notifications, which only trigger the
            // deletion.
            var filter = NotificationsFilter.OrdersAndTypes(orderIds, new[] { 1 });
            var itemsForInsert = newNotifications
                .Where(item => !NotificationTypes.IsCancellingNotification(item))
                .ToArray();
            this.notificationRepository.DeleteNotificationsThenInsert(filter, itemsForInsert);
        }
    }
}
