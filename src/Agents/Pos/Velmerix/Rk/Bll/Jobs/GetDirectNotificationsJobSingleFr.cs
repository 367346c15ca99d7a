/*
 * Polls the POS API for order notifications and, for each order still open and unpaid in r-keeper,
 * fetches its payments, builds wallet payments from them and passes these to RemovePrepays and
 * then AddPrepays. GetNotification returns the notifications that are newer than a stored
 * timestamp and belong to open r-keeper orders, plus all notifications that failed earlier.
 * ProcessNotification, the single entry in ProcessingMethods, handles each one. The two methods
 * share the retry list: a failure adds the notification, while success or a missing or paid order
 * removes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client.Dto;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;
using ReadOnlyCollectionsExtensions;
using OperationsHelper = Agents.Pos.Velmerix.Rk.Bll.Common.OperationsHelper;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public class GetDirectNotificationsJobSingleFr : GetNotificationsJobBase
    {
        private static readonly TimeSpan notificationsOverlapInterval = TimeSpan.FromHours(1);
        /// <summary>
        /// Newest CreatedOn seen so far, sent as the starting time of each request; it begins at
        /// DateTime.MinValue.
        /// </summary>
        private DateTime lastNotificationTime = DateTime.MinValue;
        private readonly IList<Notification> retryNotifications = new List<Notification>();

        public GetDirectNotificationsJobSingleFr(IVelmerixWorkflow posOperationFactory, IOperationExecutor posOperationExecutor, MetricSender posMetricSender, IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider, IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider, RkAppSettings settings) : base(posOperationFactory, posOperationExecutor, posMetricSender, rk7OrderDataProvider, rk7OrderListDataProvider, settings)
        {
            this.ProcessingMethods = new List<Action<Notification>> { this.ProcessNotification }.ToReadOnlyList();
        }

        private void ProcessNotification(Notification notification)
        {
            try
            {
                if (NotificationTypes.IsCancellingNotification(notification))
                {
                    return;
                }

                // "B" formats the GUID in braces with hyphens, and .Result blocks until the lookup
                // finishes.
                var order = this.Rk7OrderDataProvider.GetFilteredDataAsync(notification.OrderId.Value.ToString("B")).Result;
                // A missing or paid order ends handling for good: the notification leaves the
                // retry list instead of being retried.
                if (order == null)
                {
                    this.Logger.Warn($"Order {notification.OrderId} not exists on r-keeper");
                    this.retryNotifications.Remove(notification);
                    return;
                }
                if (order.Paid)
                {
                    this.retryNotifications.Remove(notification);
                    return;
                }

                var result = this.PosOperationExecutor.Do(
                    OperationsHelper.WithTerminalInfo(
                        OperationsHelper.WithGlobalRequestId(this.PosOperationFactory.GetPayments, null),
                        this.TerminalId),
                    notification.OrderId.Value);
                var walletPayments = BuildWalletPayment(
                    result.Item1.AsReadOnlyCollection(),
                    result.Item2);

                // If RemovePrepays reports a change, the order is read again so AddPrepays sees
                // its current state rather than the copy fetched above.
                if (this.RemovePrepays(order, walletPayments))
                {
                    order = this.Rk7OrderDataProvider.GetFilteredDataAsync(notification.OrderId?.ToString("B")).Result;
                }

                this.AddPrepays(order, walletPayments);

                if (this.retryNotifications.Contains(notification))
                {
                    this.retryNotifications.Remove(notification);
                }
            }
            catch
            {
                // Any failure queues the notification for retry, once, and rethrows so the caller
                // still sees the error.
                if (!this.retryNotifications.Contains(notification))
                {
                    this.retryNotifications.Add(notification);
                }
                throw;
            }
        }

        protected override IReadOnlyCollection<Notification> GetNotification()
        {
            var result = new List<Notification>();
            var notifications = this.PosOperationExecutor.Do(
                OperationsHelper.WithTerminalInfo(
                    OperationsHelper.WithGlobalRequestId(this.PosOperationFactory.GetFromNotifications, null),
                    this.TerminalId),
                this.lastNotificationTime);

            if (notifications.Notifications.Any())
            {
                var rk7OrderList = this.Rk7OrderListDataProvider.GetFilteredDataAsync(
                    new OrderListFilter
                    {
                        IsOnlyOpened = true
                    }).Result;

                // Keeps notifications that have an order id, were created after the previous mark
                // and match an open order by GUID; Guid.Parse throws if an order's Guid string is
                // not a GUID.
                result.AddRange(
                    notifications.Notifications.Where(n => n.OrderId.HasValue
                                                           && n.CreatedOn > this.lastNotificationTime
                                                           && rk7OrderList.Any(o => Guid.Parse(o.Guid) == n.OrderId.Value)));

                // The mark moves to the newest CreatedOn of all returned notifications, filtered
                // ones included, so the CreatedOn check skips them later.
                this.lastNotificationTime = notifications.Notifications.Max(n => n.CreatedOn);
            }

            result.AddRange(this.retryNotifications);
            return result.AsReadOnlyCollection();
        }
    }
}
