/*
 * Polls the POS API for notifications about local orders that are in the PrechequeComplete or
 * PayInProgress state, and handles each notification with two handlers, ProcessNotification and
 * then ProcessAutoClose. ProcessNotification reads the r_keeper order. If that order is already
 * paid, it only marks the local order PayComplete. Otherwise it recalculates payments through
 * UpdateOrder, subtracts the prepays already in r_keeper, and writes the remainder as prepays with
 * a SaveOrder call under a newly generated customer card number. The local order moves to
 * PayInProgress before that call and to PayComplete after it succeeds. ProcessAutoClose pays the
 * r_keeper order when the notification asks for auto close and the order is fully paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Agents.Pos.Common;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Bll.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Dawn;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;
using ReadOnlyCollectionsExtensions;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public class GetNotificationsJobMultiFr : GetNotificationsJobBase
    {
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPriceLimitsRepository repoPriceLimits;
        private readonly IPaymentInfoRepository repoPayments;
        /// <summary>
        /// One instance per job, used only by GetNewCustomer to draw candidate card numbers.
        /// </summary>
        private readonly Random randomGenerator = new Random();

        public GetNotificationsJobMultiFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Module.Rk7XmlInterface.Client.Dto.Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IEnumerable<Module.Rk7XmlInterface.Client.Dto.Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IPriceLimitsRepository repoPriceLimits,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            RkAppSettings settings)
            : base(
                  posOperationFactory,
                  posOperationExecutor,
                  posMetricSender,
                  rk7OrderDataProvider,
                  rk7OrderListDataProvider,
                  settings)
        {
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoPriceLimits = repoPriceLimits;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
            // The handlers are registered in this order, so prepays written by ProcessNotification
            // are already in r_keeper when ProcessAutoClose re-reads the order and checks whether
            // it is fully paid.
            ProcessingMethods = new List<Action<Notification>> { this.ProcessNotification, this.ProcessAutoClose }.AsReadOnlyList();
        }

        protected override IReadOnlyCollection<Notification> GetNotification()
        {
            // Only these two states are polled. An order whose prepay call failed stays at
            // PayInProgress and is therefore asked about again. Each stored Guid string is parsed
            // by new Guid, which throws on a malformed value.
            var notificationOrders = this.repoOrders.GetAllByStates(
                new[]
                {
                    ChequeStateEnum.PrechequeComplete,
                    ChequeStateEnum.PayInProgress
                });
            this.Logger.Debug("notificationOrders:" + notificationOrders.JoinToString(", "));
            return
                this.PosOperationExecutor.Do(this.PosOperationFactory.GetNotifications
                    .WithGlobalRequestId().WithTerminalInfo(this.TerminalId), notificationOrders.Select(oi => new Guid(oi.Guid))
                    .ToArray()).AsReadOnlyCollection();
        }

        private void ProcessNotification(Notification notification)
        {
            // The "B" format gives the braced form, e.g. {00000000-0000-0000-0000-000000000000},
            // matching how order guids are stored and compared. The async provider is blocked on
            // synchronously.
            var rkOrder = this.Rk7OrderDataProvider.GetFilteredDataAsync(notification.OrderId?.ToString("B")).GetAwaiter().GetResult();
            this.Logger.Debug("r_keeper order info: [" + XmlSerializerHelper.Current.SerializeToXml(rkOrder, Encoding.UTF8) + "]");
            // Holding the shared anchor keeps the read of the local state and the save of
            // PayComplete together, so other code that locks the same anchor cannot change the
            // state in between.
            lock (VelmeRixCommon.OrderStateLockAnchor)
            {
                var localOrder = this.repoOrders.GetByGuid(notification.OrderId?.ToString("B"));
                if (localOrder == null)
                {
                    throw new InvalidOperationException("Order guid[" + notification.OrderId?.ToString("B") + "] not found");
                }
                // A paid r_keeper order that is not closing or closed only gets PayComplete
                // locally, and prepay insertion is skipped. If it is already CloseInProgress or
                // CloseComplete, execution leaves the lock and continues into the prepay path
                // below.
                if (rkOrder.Paid)
                {
                    if (localOrder.State != ChequeStateEnum.CloseInProgress 
                        && localOrder.State != ChequeStateEnum.CloseComplete)
                    {
                        this.Logger.Info($"Order [{rkOrder.Guid}] already paid in r_keeper, changing state [{ChequeStateEnum.PayComplete}] in local db");
                        localOrder.State = ChequeStateEnum.PayComplete;
                        this.repoOrders.Save(localOrder);
                        return;
                    }
                }
            }

            // The order is read again outside the lock, this time by the r_keeper guid.
            var order = this.repoOrders.GetByGuid(rkOrder.Guid);
            var opis = this.repoOrderPositions.GetByOrderGuid(rkOrder.Guid)
                .Select(opi =>
                {
                    // Positions already bound to either fiscal currency guid pass through
                    // unchanged. Any other position is rebound to the first guid with all money
                    // fields zeroed. For example, a position with Price 100 under another FrGuid
                    // is still sent but contributes 0.
                    if (this.Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B").Equals(opi.FrGuid, StringComparison.InvariantCultureIgnoreCase)
                        || this.Settings.Rkeeper.FiscalCalcCurrencyGuid2.ToString("B").Equals(opi.FrGuid, StringComparison.InvariantCultureIgnoreCase))
                    {
                        return opi;
                    }

                    opi.FrGuid = this.Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B");
                    opi.Price = decimal.Zero;
                    opi.Amount = decimal.Zero;
                    opi.AfterDiscountAmount = decimal.Zero;
                    opi.DiscountAmount = decimal.Zero;
                    opi.ExtraChargeAmount = decimal.Zero;
                    return opi;
                }).ToList();

            string waiterName = rkOrder.Waiter?.Name;

            Order posOrder = order.ToOrder(waiterName, opis);
            // No product limits are sent; the list stays empty and is passed as an empty array.
            var limits = new List<ProductLimit>();

            var recalcPaymentsResult = this.PosOperationExecutor.Do(
                this.PosOperationFactory.UpdateOrder
                    .WithGlobalRequestId().WithLogging(true).WithMetrics(this.PosMetricSender).WithTerminalInfo(this.TerminalId), 
                new OrderAndLimits(posOrder, limits.ToArray(), false));
            
            // Only the exact, case-sensitive wallet codes "paymentCard" and "bonus" are kept from
            // the recalculated payments. Loyalty-derived payments, built from the order items, are
            // then appended.
            var preparedPayments = recalcPaymentsResult.Payments
                .Where(wp => wp.WalletCode == "paymentCard" || wp.WalletCode == "bonus")
                .ToList();

            var loyaltyWalletPayments = recalcPaymentsResult.LoyaltyResult.ToWalletPayments2Fr(posOrder.Items, this.Settings);
            if (loyaltyWalletPayments.Any())
            {
                preparedPayments = preparedPayments.Concat(loyaltyWalletPayments).ToList();
            }

            // The new customer's card number is stamped onto every prepay item, tying the inserted
            // prepays to this customer record.
            var customer = this.GetNewCustomer();
            customer.OrderGuid = rkOrder.Guid;
            this.Logger.Info($"Inserting prepays into r_keeper for order [" + rkOrder.Guid + "]");
            var insertPrepaysCmd = this.GenInsertPrepaysCmd(rkOrder, preparedPayments, customer);
            // GenInsertPrepaysCmd adds a session only when some difference remains. An empty
            // command therefore means r_keeper already holds the prepared amounts, and the method
            // returns without changing the order state or saving the customer.
            if (!insertPrepaysCmd.Sessions.Any() || !insertPrepaysCmd.Sessions.ElementAt(0).Prepays.Any())
            {
                this.Logger.Info($"Prepays for order [" + rkOrder.Guid + "] already added");
                return;
            }

            // The state and the customer are saved before calling r_keeper. On an error response
            // the customer is removed again and an exception is thrown, leaving the order at
            // PayInProgress.
            order.State = ChequeStateEnum.PayInProgress;
            this.repoOrders.Save(order);
            this.repoCustomers.Save(customer);

            this.Logger.Debug("new customer info [" + customer.SerializeForHuman() + "]");

            var request = Rk7XmlInterfaceRequestFactory.SaveOrder(insertPrepaysCmd);
            this.Logger.Debug("r_keeper insert prepays request: [" + XmlSerializerHelper.Current.SerializeToXml(request.RequestQueryPacket, Encoding.UTF8) + "]");

            var response = this.Rk7Client.CallAsync<Rk7QueryResultSaveOrder>(request).GetAwaiter().GetResult();
            this.Logger.Debug(XmlSerializerHelper.Current.SerializeToXml(response, Encoding.UTF8));

            if (!string.IsNullOrWhiteSpace(response.ErrorText))
            {
                this.repoCustomers.Remove(customer);
                throw new Exception(response.ErrorText);
            }

            // Stored payments for the order are replaced with the full prepared set, not with the
            // difference that was sent to r_keeper.
            var payments = preparedPayments.ToPaymentInfos2Fr(rkOrder.Guid);
            this.repoPayments.RemoveByOrderGuid(rkOrder.Guid);
            this.repoPayments.SavePayments(payments);

            this.Logger.Info($"Prepays inserted for order [{rkOrder.Guid}], changing state [{ChequeStateEnum.PayComplete}] in local db");
            order.State = ChequeStateEnum.PayComplete;
            this.repoOrders.Save(order);
        }

        private void ProcessAutoClose(Notification notification)
        {
            // Notifications whose content is not a PaymentNotification are ignored by this
            // handler.
            if (!(notification.Content is PaymentNotification payment))
            {
                this.Logger.Debug("Payment notification not assigned in Notification.Content");
                return;
            }

            this.Logger.Debug($"processing auto close flag [{payment.AutoClose}] for order [{notification.OrderId?.ToString("B")}]");
            if (!payment.AutoClose)
            {
                this.Logger.Debug("nothing to do");
                return;
            }

            var rkOrder = this.Rk7OrderDataProvider.GetFilteredDataAsync(notification.OrderId?.ToString("B")).GetAwaiter().GetResult();
            // An order that is not fully paid is left open without any message. Payment uses the
            // cash station and cashier codes from settings.
            if (rkOrder.IsFullyPaid())
            {
                var request = Rk7XmlInterfaceRequestFactory.PayOrder(
                    new Rk7OrderCmdItem { Guid = rkOrder.Guid },
                    new Rk7RefItemBase { Code = this.Settings.Solvonor.CashStationCode.ToString() },
                    new Rk7RefItemBase { Code = this.Settings.Solvonor.CashierCode.ToString() });
                this.Logger.Debug(XmlSerializerHelper.Current.SerializeToXml(request.RequestQueryPacket, Encoding.UTF8));

                var response = this.Rk7Client.CallAsync<Rk7QueryResultPayOrder>(request).GetAwaiter().GetResult();
                this.Logger.Debug(XmlSerializerHelper.Current.SerializeToXml(response, Encoding.UTF8));

                // Any status other than Ok is raised as an exception carrying r_keeper's error
                // text.
                if (response.Status != Rk7QueryResultStatusEnum.Ok)
                {
                    throw new Exception("Error call xml interface method PayOrder for order [" + rkOrder.Guid + "], message [" + response.ErrorText + "]");
                }
            }
        }

        /// <summary>
        /// Returns what still has to be added so that prepays reach the recalculated amounts.
        /// Payments are matched by wallet code (case-insensitive) and legal entity code. For
        /// example, recalculated paymentCard 300 for entity A against existing 100 gives 200; a
        /// bonus 50 with no counterpart is passed through as is; equal sums are dropped. A lower
        /// recalculated sum yields a negative entry, e.g. 100 against 300 gives -200. Existing
        /// payments with no recalculated counterpart produce nothing. A null or empty recalculated
        /// list gives an empty result, and an empty existing list returns the recalculated list
        /// itself.
        /// </summary>
        private IList<WalletPayment> RecalcPayments(IList<WalletPayment> recalcPayments, IList<WalletPayment> orderPayments)
        {
            var result = new List<WalletPayment>();

            if (recalcPayments == null || !recalcPayments.Any())
            {
                return result;
            }

            if (orderPayments == null || !orderPayments.Any())
            {
                return recalcPayments;
            }

            foreach (var recalcPayment in recalcPayments)
            {
                var orderPayment = orderPayments.FirstOrDefault(
                    wp => string.Equals(wp.WalletCode, recalcPayment.WalletCode, StringComparison.InvariantCultureIgnoreCase) &&
                          wp.LegalEntityCode.Equals(recalcPayment.LegalEntityCode));

                if (orderPayment != null)
                {
                    if (recalcPayment.Sum - orderPayment.Sum != 0.0m)
                    {
                        result.Add(new WalletPayment
                        {
                            WalletCode = recalcPayment.WalletCode,
                            Sum = recalcPayment.Sum - orderPayment.Sum,
                            LegalEntityCode = recalcPayment.LegalEntityCode
                        });
                    }
                }
                else
                {
                    result.Add(recalcPayment);
                }
            }

            return result;
        }

        /// <summary>
        /// Builds a SaveOrder command that locks the order's own station, with a single session
        /// authored and created by the configured XML user. The session is added only when the
        /// existing prepays differ from the prepared ones and the difference is non-empty;
        /// otherwise Sessions stays empty, which ProcessNotification checks.
        /// </summary>
        private Rk7CmdSaveOrder GenInsertPrepaysCmd(Rk7Order rkOrder, IList<WalletPayment> preparedPayments, CustomerInfo customer)
        {
            var saveOrderCmd = new Rk7CmdSaveOrder
            {
                Order = new Rk7OrderCmdItem { Guid = rkOrder.Guid },
                LockStation = new Rk7RefItemBase { Code = rkOrder.Station.Code }
            };

            var session = new Rk7SessionCmdItem
            {
                Station = new Rk7RefItemBase { Code = rkOrder.Station.Code },
                Author = new Rk7RefItemBase { Guid = this.Settings.TsMode.XmlUser.Guid.ToString("B") },
                Creator = new Rk7RefItemBase { Guid = this.Settings.TsMode.XmlUser.Guid.ToString("B") }
            };

            var prepaysPayments = rkOrder.GetPrepayItems().ToWalletPayments2Fr(this.Settings);
            if (!prepaysPayments.IsEqual2Fr(preparedPayments))
            {
                var paymentsToInsert = this.RecalcPayments(preparedPayments, prepaysPayments);
                if (paymentsToInsert.Any())
                {
                    session.Prepays = paymentsToInsert.Select(wp => wp.ToPrepayItem2Fr(this.Settings, rkOrder.Guid, customer.CardNumber.ToString())).ToList();
                    saveOrderCmd.Sessions.Add(session);
                }
            }

            return saveOrderCmd;
        }
        
        /// <summary>
        /// Draws card numbers in the range 0 to int.MaxValue - 1 until the repository finds no
        /// customer with that number. The non-null starting value forces at least one draw. The
        /// chosen number also serves as the credential string.
        /// </summary>
        private CustomerInfo GetNewCustomer()
        {
            long cardNumber = 0;
            CustomerInfo currentCustomer = new CustomerInfo();

            // Find a card number that is not in use
            while (currentCustomer != null)
            {
                cardNumber = this.randomGenerator.Next(0, int.MaxValue);
                currentCustomer = this.repoCustomers.GetByCardNumber(cardNumber);
            }

            // Create new customer
            return new CustomerInfo
            {
                CardNumber = cardNumber,
                Credential = cardNumber.ToString(),
                FullName = "Оплата 2ФР",
                RecordDate = DateTime.Now
            };
        }
    }
}
