/*
 * Base for scheduled jobs that fetch POS notifications and apply them to RK7 orders through the
 * XML interface. Do takes the subclass's GetNotification result, skips notifications whose order
 * is open and locked on older terminals, and runs each delegate in ProcessingMethods on the rest.
 * The protected helpers bring an order's prepays in line with a target payment set.
 * BuildWalletPayment shapes that set, RemovePrepays marks differing prepays deleted, and
 * AddPrepays inserts new positive ones. Each of the last two sends one SaveOrder command that
 * throws when RK7 does not answer Ok.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Common;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using static Agents.Pos.Velmerix.Bll.VelmeRixCommon;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.TinyWorker;
using Microsoft;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;
using NLog;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;
using ReadOnlyCollectionsExtensions;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public abstract class GetNotificationsJobBase : IJob
    {
        protected IVelmerixWorkflow PosOperationFactory { get; }

        protected Core.Operations.IOperationExecutor PosOperationExecutor { get; }

        protected Core.Metrics.MetricSender PosMetricSender { get; }

        protected IFilteredDataProvider<Rk7Order, string> Rk7OrderDataProvider { get; }

        protected IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> Rk7OrderListDataProvider { get; }

        protected RkAppSettings Settings { get; }

        protected Rk7XmlInterfaceClient Rk7Client { get; }

        /// <summary>
        /// Subclasses must set this before Do runs. For each notification the delegates run in
        /// collection order. A null collection makes the loop throw, which ends the run with an
        /// error result.
        /// </summary>
        protected IReadOnlyCollection<Action<Notification>> ProcessingMethods { get; set; }

        protected readonly ILogger Logger = LogManager.GetCurrentClassLogger();

        protected string TerminalId { get; } = "Schedule job";

        /// <summary>
        /// Terminals reporting a ProductVersion at or above this skip the locked-order check in Do.
        /// A version that cannot be parsed is treated as older, so the check runs.
        /// </summary>
        private static readonly Version LockVersion = new Version(7, 6, 4);

        protected abstract IReadOnlyCollection<Notification> GetNotification();

        public GetNotificationsJobBase(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            RkAppSettings settings)
        {
            PosOperationFactory = posOperationFactory;
            PosOperationExecutor = posOperationExecutor;
            PosMetricSender = posMetricSender;
            Rk7OrderDataProvider = rk7OrderDataProvider;
            Rk7OrderListDataProvider = rk7OrderListDataProvider;
            Settings = settings;

            Rk7Client = Rk7ClientFactory.Create(settings.RkeeperXmlInterface);
        }

        JobResult IJob.Do()
        {
            Logger.Info("Job execution begin");

            try
            {
                // An exception from here, from the lock query or from logging escapes to the outer
                // catch and ends the whole run with JobResult.Error. Only exceptions thrown inside
                // a processing delegate are caught per delegate.
                var notifications = GetNotification();

                Logger.Info("Notifications for process: " + notifications.JoinToString(", "));

                foreach (var notification in notifications)
                {
                    // On older terminals this blocks on a query of all open orders once per
                    // notification. A notification is skipped only if one of those orders is
                    // Locked and its Guid, parsed in braced "B" format, equals the notification's
                    // OrderId. A Guid in any other format never matches.
                    if (!(Version.TryParse(TerminalInfo.ProductVersion, out var currentVersion) && currentVersion >= LockVersion) &&
                        Rk7OrderListDataProvider.GetFilteredDataAsync(new OrderListFilter { IsOnlyOpened = true }).Result.Any(o => o.Locked && Guid.TryParseExact(o.Guid, "B", out var rkOrderGuid) && rkOrderGuid == notification.OrderId))
                    {
                        Logger.Info($"Order {notification.OrderId} is locked, skeep processing");
                        continue;
                    }

                    foreach (var m in ProcessingMethods)
                    {
                        Logger.Info("processing method [" + m.Method.Name + "] for order [" + notification.OrderId?.ToString("B") + "]");

                        try
                        {
                            // A failing delegate is logged, and the remaining delegates and
                            // notifications still run.
                            m(notification);
                        }
                        catch (Exception ex)
                        {
                            Logger.Error(ex);
                        }
                    }
                }

                // The count includes notifications skipped as locked and those whose delegates
                // failed.
                return JobResult.Info($"Processing [{notifications.Count}] notifications completed");
            }
            catch (Exception e)
            {
                return JobResult.Error(
                    "Load notifications error, " +
                    "Exception[" + e.GetType().Name + "], Message[" + e.Message + "], " +
                    "Stack trace[" + e.StackTrace + "]");
            }
            finally
            {
                Logger.Info("Execution end");
            }
        }

        /// <summary>
        /// Builds the target wallet payment set. Only "paymentCard" and "bonus" entries from
        /// payments are kept, and null counts as empty. The loyalty payment is appended when
        /// ToWalletPayment returns one. Each of "paymentCard", "bonus" and "discount" still missing
        /// is then added with sum zero. Example: [{bonus, 50}, {cash, 100}] with no loyalty payment
        /// gives [{bonus, 50}, {paymentCard, 0}, {discount, 0}]. Codes are not deduplicated, so a
        /// loyalty payment with an existing code leaves two entries for that code.
        /// </summary>
        protected static IReadOnlyList<WalletPayment> BuildWalletPayment(
            IReadOnlyCollection<WalletPayment> payments,
            LoyaltyResult loyaltyResult)
        {
            var walletSettings = new[] { "paymentCard", "bonus" };

            var payments2Process = (payments ?? new WalletPayment[0].AsReadOnlyCollection())
                .Where(wp => walletSettings.Contains(wp.WalletCode))
                .ToList();

            var loyaltyPayment = loyaltyResult.ToWalletPayment();
            if (loyaltyPayment != null)
            {
                payments2Process.Add(loyaltyPayment);
            }

            if (!payments2Process.Any(wp => "paymentCard".Equals(wp.WalletCode)))
            {
                payments2Process.Add(new WalletPayment { WalletCode = "paymentCard", Sum = decimal.Zero });
            }

            if (!payments2Process.Any(wp => "bonus".Equals(wp.WalletCode)))
            {
                payments2Process.Add(new WalletPayment { WalletCode = "bonus", Sum = decimal.Zero });
            }

            if (!payments2Process.Any(wp => "discount".Equals(wp.WalletCode)))
            {
                payments2Process.Add(new WalletPayment { WalletCode = "discount", Sum = decimal.Zero });
            }

            return payments2Process.AsReadOnlyList();
        }

        /// <summary>
        /// Returns true only when the built command's first session holds at least one prepay, and
        /// that command has then been sent. Otherwise nothing is sent and the result is false. A
        /// failed save throws from SaveOrder.
        /// </summary>
        protected bool RemovePrepays(Rk7Order rkOrder, IReadOnlyList<WalletPayment> preparedPayments)
        {
            Logger.Debug($"Remove prepays for order guid=[{rkOrder.Guid}]");

            var cmd = BuildRemovePrepays(rkOrder, preparedPayments);

            var sessionWithPrepaysBeingDeleted = cmd.Sessions?.Count > 0 && cmd.Sessions[0].Prepays?.Count > 0;

            if (sessionWithPrepaysBeingDeleted)
            {
                SaveOrder(cmd);
                Logger.Debug($"Prepays removed for order guid=[{rkOrder.Guid}]");
                return true;
            }
            else
            {
                Logger.Debug($"No prepays to delete for order guid=[{rkOrder.Guid}]");
                return false;
            }
        }

        protected void AddPrepays(Rk7Order rkOrder, IReadOnlyList<WalletPayment> preparedPayments)
        {
            Logger.Debug($"Insert prepays for order guid=[{rkOrder.Guid}]");

            // Nothing is sent when no session was built, for example when the order's prepays
            // already equal the prepared set or every differing sum is zero.
            var cmd = BuildAddPrepays(rkOrder, preparedPayments);

            if (cmd.Sessions == null || !cmd.Sessions.Any())
            {
                Logger.Debug($"No prepays to add for order guid=[{rkOrder.Guid}]");
            }
            else
            {
                SaveOrder(cmd);
                Logger.Debug($"Prepays added for order guid=[{rkOrder.Guid}]");
            }
        }

        private Rk7CmdSaveOrder BuildAddPrepays(Rk7Order rkOrder, IReadOnlyList<WalletPayment> preparedPayments)
        {
            var cmd = BuildEmptySaveOrder(rkOrder);

            var paymentsFromOrder = rkOrder.GetPrepayItems().ToWalletPayments(this.Settings.TsMode);

            // Only prepared payments that are missing from the order or differ in sum are taken,
            // and of those only positive sums become prepays, each in its own session of the same
            // command. Example: prepared {paymentCard, 30}, {bonus, 0} against order {paymentCard,
            // 20} gives one session with a paymentCard prepay of 30.
            if (!paymentsFromOrder.IsEqual(preparedPayments.ToList()))
            {
                var prepayItems = FilterDifferentPayments(preparedPayments.ToList(), paymentsFromOrder)
                    .Where(wp => wp.Sum > 0)
                    .Select(wp => wp.ToPrepayItem(this.Settings, rkOrder.Guid))
                    .ToList();

                foreach (var prepayItem in prepayItems)
                {
                    var session = this.BuildEmptySession(rkOrder);
                    session.Prepays.Add(prepayItem);
                    cmd.Sessions.Add(session);
                }
            }

            return cmd;
        }

        private void SaveOrder(Rk7CmdSaveOrder cmd)
        {
            var xmlRequest = Rk7XmlInterfaceRequestFactory.SaveOrder(cmd);
            // Blocks on the asynchronous call. Any status other than Ok becomes an exception
            // carrying the order guid and RK7's error text, and these helpers do not catch it.
            var result = Rk7Client.CallAsync<Rk7QueryResultSaveOrder>(xmlRequest).GetAwaiter().GetResult();
            if (!result.Status.Equals(Rk7QueryResultStatusEnum.Ok))
            {
                throw new Exception("Error call xml interface method SaveOrder for order guid [" + cmd.Order.Guid + "], message [" + result.ErrorText + "]");
            }
        }

        private Rk7CmdSaveOrder BuildRemovePrepays(Rk7Order rkOrder, IReadOnlyList<WalletPayment> preparedPayments)
        {
            var cmd = BuildEmptySaveOrder(rkOrder);
            var session = BuildEmptySession(rkOrder);

            var paymentsFromOrder = rkOrder.GetPrepayItems().ToWalletPayments(this.Settings.TsMode);

            // Differing prepared payments are turned into prepay items only to obtain their Guid.
            // Existing order prepays with a matching Guid, compared ignoring case, are marked
            // deleted with a null reason and placed in one session. If no Guid matches, that
            // session is empty and RemovePrepays returns false without sending.
            if (!paymentsFromOrder.IsEqual(preparedPayments))
            {
                var difPaymens = FilterDifferentPayments(preparedPayments.ToList(), paymentsFromOrder);

                var prepaysList = difPaymens.Select(wp => wp.ToPrepayItem(this.Settings, rkOrder.Guid)).ToList();

                if (prepaysList.Any())
                {
                    session.Prepays = rkOrder.GetPrepayItems()
                        .Where(pi => prepaysList.Any(p => string.Equals(p.Guid, pi.Guid, StringComparison.InvariantCultureIgnoreCase)))
                        .Select(pi =>
                        {
                            pi.IsDeleted = true;
                            pi.Reason = null;
                            return pi;
                        }).ToList();

                    cmd.Sessions.Add(session);
                }
            }

            return cmd;
        }

        private static Rk7CmdSaveOrder BuildEmptySaveOrder(Rk7Order rkOrder) => new Rk7CmdSaveOrder
        {
            Order = new Rk7OrderCmdItem { Guid = rkOrder.Guid },
            LockStation = new Rk7RefItemBase { Code = rkOrder.Station.Code }
        };

        /// <summary>
        /// Author and Creator are both the configured XML user's Guid in braced "B" format.
        /// </summary>
        private Rk7SessionCmdItem BuildEmptySession(Rk7Order rkOrder) => new Rk7SessionCmdItem
        {
            Station = new Rk7RefItemBase { Code = rkOrder.Station.Code },
            Author = new Rk7RefItemBase { Guid = this.Settings.TsMode.XmlUser.Guid.ToString("B") },
            Creator = new Rk7RefItemBase { Guid = this.Settings.TsMode.XmlUser.Guid.ToString("B") },
            Course = null
        };

        /// <summary>
        /// Returns the prepared payments that need a change: an entry whose WalletCode is absent
        /// from orderPayments, or whose sum differs from the first order entry with that code. A
        /// null or empty prepared list gives an empty list. A null or empty order list returns
        /// solvonorPayments itself. Example: prepared {bonus, 10}, {discount, 0} against order
        /// {bonus, 10} gives [{discount, 0}].
        /// </summary>
        private static IList<WalletPayment> FilterDifferentPayments(
            IList<WalletPayment> solvonorPayments,
            IReadOnlyList<WalletPayment> orderPayments)
        {
            var emptyResp = new List<WalletPayment>();

            if (solvonorPayments == null || !solvonorPayments.Any())
            {
                return emptyResp;
            }

            if (orderPayments == null || !orderPayments.Any())
            {
                return solvonorPayments;
            }

            foreach (var walletPayment in solvonorPayments)
            {
                var op = orderPayments.FirstOrDefault(wp => wp.WalletCode == walletPayment.WalletCode);

                if (op != null)
                {
                    if (walletPayment.Sum - op.Sum != 0)
                    {
                        emptyResp.Add(walletPayment);
                    }
                }
                else
                {
                    emptyResp.Add(walletPayment);
                }
            }

            return emptyResp;
        }
    }
}
