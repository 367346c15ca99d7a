/*
 * Pulls notifications for locally tracked r_keeper orders and applies them to the r_keeper order
 * through two handlers. GetNotification selects local orders in the precheque or pay-in-progress
 * states and asks the POS workflow for notifications on their GUIDs. The constructor registers
 * ProcessNotification and then ProcessAutoClose in ProcessingMethods. ProcessNotification re-sends
 * the stored cheque to the POS, turns the resulting payments into r_keeper prepays and marks the
 * local order PayComplete. ProcessAutoClose pays the r_keeper order through the XML interface when
 * the notification asks for auto-close and the order is fully paid.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;

    using Agents.Pos.Common;
    using Agents.Pos.Common.DataProvider;
    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Converters;
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Bll.Xml;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using Module.Rk7XmlInterface.Client;
    using Module.Rk7XmlInterface.Client.Dto;
    using Module.Rk7XmlInterface.Client.Dto.Request;
    using Module.Rk7XmlInterface.Client.Dto.Response;

    using ReadOnlyCollectionsExtensions;

    using Order = global::Pos.Api.v2.Contracts.Order;
    using Notification = global::Pos.Api.v2.Contracts.Notifications.Notification;
    using PosNotification = global::Pos.Api.v2.Contracts.Notifications.PaymentNotification;
    using State = Model.ChequeStateEnum;
    using RkOperationsHelper = Agents.Pos.Velmerix.Rk.Bll.Common.OperationsHelper;
    using CoreOperationsHelper = Agents.Pos.Core.Operations.OperationsHelper;

    public class GetNotificationsJobSingleFr : GetNotificationsJobBase
    {
        private readonly IOrderInfoRepository repoOrders;

        private readonly OrderConverter orderConverter;

        private readonly ProductLimitsFactory productLimitsFactory;

        public GetNotificationsJobSingleFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider, 
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider, 
            IOrderInfoRepository repoOrders,
            RkAppSettings settings,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, rk7OrderDataProvider, rk7OrderListDataProvider, settings)
        {
            this.repoOrders = repoOrders;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
            // The list is wrapped as read-only. The payment handler is listed before the
            // auto-close handler, so a notification's prepays are added before its auto-close is
            // considered.
            this.ProcessingMethods = new List<Action<Notification>>
                {
                    this.ProcessNotification, 
                    this.ProcessAutoClose
                }.AsReadOnlyCollection();
        }

        /// <summary>
        /// Handles one notification for one order. If r_keeper already reports the order paid, only
        /// the local state is updated. Otherwise the order is re-sent to the POS and its payments
        /// are written back to r_keeper as prepays. Any exception from the repository, provider or
        /// executor propagates to the caller.
        /// </summary>
        private void ProcessNotification(Notification notification)
        {
            var source = this.Rk7OrderDataProvider;
            
            // The "B" format gives the GUID in braces, for example {xxxxxxxx-xxxx-...}. The same
            // string is used to look up both r_keeper and local orders.
            var guid = notification.OrderId.HasValue ? notification.OrderId.GetValueOrDefault().ToString("B") : null;
            var rk7Order = source.GetFilteredDataAsync(guid).GetAwaiter().GetResult();

            // The local state is checked and changed under the shared order-state lock. The POS
            // call and the prepay writes below run after the lock is released.
            lock (VelmeRixCommon.OrderStateLockAnchor)
            {
                var local = this.repoOrders.GetByGuid(notification.OrderId.HasValue ? notification.OrderId.GetValueOrDefault().ToString("B") : null);
                if (local == null)
                {
                    throw new InvalidOperationException("Order guid[" + (notification.OrderId.HasValue ? notification.OrderId.GetValueOrDefault().ToString("B") : null) + "] not found");
                }

                // A paid r_keeper order moves the local order to PayComplete, unless the local
                // order is already closing or closed. The method then returns without calling the
                // POS, so no prepays are added twice.
                if (rk7Order.Paid && local.State != State.CloseInProgress && local.State != State.CloseComplete)
                {
                    this.Logger.Info($"Order [{rk7Order.Guid}] already paid in r_keeper, changing state [{State.PayComplete}] in local db");
                    local.State = State.PayComplete;
                    this.repoOrders.Save(local);
                    return;
                }
            }

            var localOrder = this.repoOrders.GetByGuid(rk7Order.Guid);
            // The cheque stored as UTF-8 XML with the local order is rebuilt here. It is the
            // source for both the POS order and the product limits.
            var chequeValidated = XmlSerializerHelper.Current.DeserializeFromXml<Cheque>(localOrder.OrderXml, Encoding.UTF8);
            var order = this.orderConverter.ToOrder(chequeValidated);
            var productLimits = this.productLimitsFactory.GetProductLimits(chequeValidated.ChequeData.Lines);
            // UpdateOrder is wrapped, from inside out, with a global request id, logging, metrics
            // and terminal info. It is executed with the converted order and its product limits.
            var task = this.PosOperationExecutor.Do(
                    RkOperationsHelper.WithTerminalInfo(
                        CoreOperationsHelper.WithMetrics(
                            CoreOperationsHelper.WithLogging(
                                RkOperationsHelper.WithGlobalRequestId(this.PosOperationFactory.UpdateOrder),
                                true),
                            this.PosMetricSender),
                        this.TerminalId),
                    new OrderAndLimits(order, productLimits.ToArray(), false));

            // The payments and loyalty result returned by the POS are combined into the wallet
            // list that the prepay steps use.
            var wallets = BuildWalletPayment(task.Payments.AsReadOnlyCollection(), task.LoyaltyResult);

            if (RemovePrepays(rk7Order, wallets))
            {
                // The order is read again after prepays are removed, so AddPrepays works on
                // r_keeper's current order and not on the copy taken before the removal.
                rk7Order = this.Rk7OrderDataProvider.GetFilteredDataAsync(guid).GetAwaiter().GetResult();
            }

            AddPrepays(rk7Order, wallets);

            this.Logger.Info($"Prepays inserted for order [{rk7Order.Guid}], changing state [{State.PayComplete}] in local db");
            localOrder.State = State.PayComplete;
            this.repoOrders.Save(localOrder);
        }

        /// <summary>
        /// Acts only on payment notifications that carry AutoClose = true. It closes the r_keeper
        /// order only when IsFullyPaid reports it settled. A partly paid order is left as it is,
        /// without an error.
        /// </summary>
        private void ProcessAutoClose(Notification notification)
        {
            if (!(notification.Content is PosNotification posNotification))
            {
                this.Logger.Debug("Payment notification not assigned in Notification.Content");
                return;
            }

            this.Logger.Debug($"processing auto close flag [{posNotification.AutoClose}] for order [{(notification.OrderId.HasValue ? notification.OrderId.GetValueOrDefault().ToString("B") : null)}]");

            if (!posNotification.AutoClose)
            {
                this.Logger.Debug("nothing to do");
                return;
            }

            var rk7Order = this.Rk7OrderDataProvider.GetFilteredDataAsync(notification.OrderId.HasValue ? notification.OrderId.GetValueOrDefault().ToString("B") : null).GetAwaiter().GetResult();
            if (rk7Order.IsFullyPaid())
            {
                // PayOrder receives the order GUID, and the cash station and cashier codes from
                // the Solvonor settings. The four trailing arguments are left null.
                var requestCmd = Rk7XmlInterfaceRequestFactory.PayOrder(
                    new Rk7OrderCmdItem
                    {
                        Guid = rk7Order.Guid
                    },
                    new Rk7RefItemBase
                    {
                        Code = this.Settings.Solvonor.CashStationCode.ToString()
                    },
                    new Rk7RefItemBase
                    {
                        Code = this.Settings.Solvonor.CashierCode.ToString()
                    },
                    null,
                    null,
                    null,
                    null);

                this.Logger.Debug(XmlSerializerHelper.Current.SerializeToXml(requestCmd.RequestQueryPacket, Encoding.UTF8));

                var responsePayOrder = Rk7Client.CallAsync<Rk7QueryResultPayOrder>(requestCmd).GetAwaiter().GetResult();
                this.Logger.Debug(XmlSerializerHelper.Current.SerializeToXml(responsePayOrder, Encoding.UTF8));
                // Any status other than Ok becomes an exception carrying r_keeper's error text.
                if (responsePayOrder.Status != Rk7QueryResultStatusEnum.Ok)
                {
                    throw new Exception($"Error call xml interface method PayOrder for order [{rk7Order.Guid}], message [{responsePayOrder.ErrorText}]");
                }
            }
        }

        /// <summary>
        /// Only orders in PrechequeInProgress, PrechequeComplete or PayInProgress are queried.
        /// Orders that have reached PayComplete or a close state drop out of later polls.
        /// </summary>
        protected override IReadOnlyCollection<Notification> GetNotification()
        {
            var notificationOrders = this.repoOrders.GetAllByStates(new[] { State.PrechequeInProgress, State.PrechequeComplete, State.PayInProgress });
            this.Logger.Debug("notificationOrders:" + notificationOrders.JoinToString(", "));
            var notifications = this.PosOperationExecutor.Do(
                RkOperationsHelper.WithTerminalInfo(
                    RkOperationsHelper.WithGlobalRequestId(PosOperationFactory.GetNotifications),
                    TerminalId),
                notificationOrders.Select(oi => new Guid(oi.Guid)).ToArray());

            return notifications.AsReadOnlyCollection();
        }
    }
}
