/*
 * Records a cheque against a stored order and, once every position of the order has been marked as
 * checked, drives the order through the remaining POS operations. It loads the order record or
 * creates and saves a new one. It seeds order positions from rk7Order when none are stored, stamps
 * the positions that match the cheque lines, and moves the order's payments onto the cheque guid.
 * When no unchecked positions remain and the order is open, it runs update-order, precheque, pay
 * and close in that order, saving the order state under a shared lock after each step; a closed
 * order gets only a cheque footer. Failures are logged and turned into either an error that lets
 * the transaction continue or a CloseError state that ends it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Pos.Api.v2.Contracts;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public sealed class SaleChModeTransactionMultiFrWithPays : TransactionBase
    {
        /// <summary>
        /// Used only as a fallback source for the waiter name when the cheque data carries none.
        /// </summary>
        private readonly IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter>
            rk7OrderListDataProvider;

        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPaymentInfoRepository repoPayments;

        private readonly OrderLinesConverter orderLinesConverter;
        /// <summary>
        /// Supplies the order positions that seed the repository when the order has no stored
        /// positions and no precheque.
        /// </summary>
        private readonly Rk7Order rk7Order;

        /// <summary>
        /// Two of the base constructor's providers are passed as null, and the logger comes from
        /// NLog for this class rather than from a parameter.
        /// </summary>
        public SaleChModeTransactionMultiFrWithPays(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups,
            ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            RkAppSettings settings,
            TransactionsExParam param,
            Rk7Order rk7Order,
            OrderLinesConverter orderLinesConverter) : base(posOperationFactory, posOperationExecutor, posMetricSender, rk7ClassificatorsDataProvider, null,
            null, settings, param, NLog.LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
            this.orderLinesConverter = orderLinesConverter;
            this.rk7OrderListDataProvider = rk7OrderListDataProvider;
            this.rk7Order = rk7Order;
        }

        protected override TransactionsExResp Execute() => ProcessOrderCheque();

        private TransactionsExResp ProcessOrderCheque()
        {
            var resp = new TransactionsExResp();

            // The order guid from the cheque data is the key for every repository call in this
            // transaction.
            var dbOrder = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid);
            if (dbOrder == null)
            {
                // A new record starts as Draft. int.Parse throws on a non-numeric fiscal document
                // number or guest count. Because this runs before the try block, that exception
                // leaves the method unhandled instead of reaching the catch below.
                dbOrder = new OrderInfo
                {
                    Guid = Param.Cheque.ChequeData.OrderGuid,
                    Number = Param.Cheque.ChequeData.OrderNumber,
                    State = ChequeStateEnum.Draft,
                    CashierName = Param.Cheque.ChequeData.Persons.FirstOrDefault()?.Name,
                    FiscalChequeNumber = !string.IsNullOrWhiteSpace(Param.Cheque.ChequeData.FiscalDocumentNumber)
                        ? int.Parse(Param.Cheque.ChequeData.FiscalDocumentNumber)
                        : (int?) null,
                    GuestCount = string.IsNullOrWhiteSpace(Param.Cheque.ChequeData.GuestCount)
                        ? 0
                        : int.Parse(Param.Cheque.ChequeData.GuestCount),
                    TableNumber = Param.Cheque.ChequeData.TableName
                };
                // Saving right away gives the later state changes and the error path a persisted
                // record to update.
                repoOrders.Save(dbOrder);
            }

            try
            {
                // Seeding happens only for an order with no stored positions and no precheque, so
                // a repeated call does not insert the positions again.
                if (!repoOrderPositions.HasPositions(Param.Cheque.ChequeData.OrderGuid) &&
                    !dbOrder.HasPrecheque())
                {
                    var orderPositionBindings = rk7Order.Sessions.GetOrderPositions(null)
                        .Select(op => op.ToOrderPositionBindingResult(rk7Order.Guid)).ToList();
                    InsertOrderPositions(orderPositionBindings);

                    // Stored payments are cleared together with the seeding, so a freshly seeded
                    // order starts with no payments.
                    repoPayments.RemoveByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                }

                // Evaluated before UpdateOrderPositions marks this cheque's lines. It therefore
                // reflects the checked flags as they were stored before this call: true when the
                // repository reports no position with isChequeChecked false.
                var forcedAll = !repoOrderPositions.HasChequePositions(Param.Cheque.ChequeData.OrderGuid,
                    isChequeChecked: false);

                // Keeps only positions whose Uni matches a cheque line, compared
                // case-insensitively as text. Cheque lines with no stored position are ignored.
                IList<OrderPositionInfo> orderPositions = repoOrderPositions.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid)
                    .Where(opi => Param.Cheque.ChequeData.Lines.Any(l =>
                        string.Equals(l.Uni, opi.Uni.ToString(), StringComparison.OrdinalIgnoreCase))).ToList();
                UpdateOrderPositions(orderPositions);

                // Payments are moved to the cheque guid under the first matched position's FrGuid,
                // or under FiscalCalcCurrencyGuid1 in "B" format (braced guid) when that is null.
                // An empty match list makes the index throw, which the outer catch handles.
                repoPayments.ChangeChequeGuid(Param.Cheque.ChequeData.OrderGuid, orderPositions[0].FrGuid ??
                                                                                 Settings.Rkeeper.FiscalCalcCurrencyGuid1
                                                                                     .ToString("B"),
                    Param.Cheque.ChequeData.ChequeGuid);

                if (forcedAll)
                {
                    if (!dbOrder.IsClosed())
                    {
                        try
                        {
                            // Re-reads all positions of the order. A position whose FrGuid equals
                            // neither configured guid is reassigned to Guid1 with price and every
                            // amount set to zero. These edits stay in memory and are not saved
                            // here; they only shape the order sent to the POS.
                            orderPositions = repoOrderPositions.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid)
                                .Select(opi =>
                                {
                                    if (Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B")
                                            .Equals(opi.FrGuid, StringComparison.OrdinalIgnoreCase) ||
                                        Settings.Rkeeper.FiscalCalcCurrencyGuid2.ToString("B")
                                            .Equals(opi.FrGuid, StringComparison.OrdinalIgnoreCase))
                                    {
                                        return opi;
                                    }

                                    opi.FrGuid = Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B");
                                    opi.Price = 0;
                                    opi.Amount = 0;
                                    opi.AfterDiscountAmount = 0;
                                    opi.DiscountAmount = 0;
                                    opi.ExtraChargeAmount = 0;
                                    return opi;
                                }).ToList();

                            var orderPositionPayments = repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);

                            // The waiter name from the cheque data wins; the order list provider
                            // is asked only when that is null.
                            var waiterName = Param.Cheque.ChequeData.GetWaiterName() ??
                                             rk7OrderListDataProvider.GetWaiterName(Param.Cheque.ChequeData.OrderGuid);
                            var order = dbOrder.ToOrder(waiterName, orderPositions);

                            // The list is always empty here, so no product limits are sent with
                            // the order.
                            var prodLimits = new List<ProductLimit>();
                            // The UpdateOrder result is converted into the discounts that are
                            // later passed to Pay.
                            var appliedDiscounts = PosOperationExecutor
                                .Do(PosOperationFactory.UpdateOrder.WithGlobalRequestId(GlobalRequestId).WithLogging()
                                    .WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                                    new OrderAndLimits(order, prodLimits.ToArray(), false))
                                .ToAppliedDiscounts();
                            // Payments with wallet code "discount" are left out of the wallet
                            // payments; every other stored payment is sent.
                            var walletPayments = orderPositionPayments.Where(op =>
                                !string.Equals(op.WalletCode, "discount", StringComparison.OrdinalIgnoreCase)).ToWalletPayments();

                            // The precheque is skipped when the order already has one, for example
                            // on a retry after a later step failed.
                            if (!dbOrder.HasPrecheque())
                            {
                                PosOperationExecutor
                                    .Do(
                                        PosOperationFactory.Precheque.WithGlobalRequestId(GlobalRequestId).WithLogging()
                                            .WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                                        new OrderAndLimits(order, prodLimits.ToArray(), false));

                                // All order state writes go through the shared lock anchor, so
                                // concurrent updates of the same record are serialised.
                                lock (VelmeRixCommon.OrderStateLockAnchor)
                                {
                                    dbOrder.State = ChequeStateEnum.PrechequeComplete;
                                    repoOrders.Save(dbOrder);
                                }
                            }

                            // Pay runs only when there is a wallet payment or an applied discount.
                            // Each attempt uses a fresh payment id.
                            if (walletPayments.Any() || appliedDiscounts.Any())
                            {
                                var paymentId = Guid.NewGuid();

                                PosOperationExecutor.Do(
                                    PosOperationFactory.Pay.WithGlobalRequestId(GlobalRequestId).WithLogging()
                                        .WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                                    new PayArgs(new Guid(Param.Cheque.ChequeData.OrderGuid), paymentId, walletPayments,
                                        appliedDiscounts));

                                lock (VelmeRixCommon.OrderStateLockAnchor)
                                {
                                    dbOrder.State = ChequeStateEnum.PayComplete;
                                    repoOrders.Save(dbOrder);
                                }
                            }

                            // CloseInProgress is saved before CloseOrder, so a failure during
                            // close leaves that state on record unless the error path overwrites
                            // it.
                            lock (VelmeRixCommon.OrderStateLockAnchor)
                            {
                                dbOrder.State = ChequeStateEnum.CloseInProgress;
                                repoOrders.Save(dbOrder);
                            }

                            // Fresh reads replace the zeroed in-memory positions, so the sum is
                            // based on the stored amounts.
                            orderPositions = repoOrderPositions.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                            orderPositionPayments = repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);

                            // Cheque sum = after-discount total − "bonus" payments − "discount"
                            // payments. Example: 1000 − 200 − 50 = 750.
                            var chequeSum = orderPositions.GetAfterDiscountAmountSum() -
                                            orderPositionPayments.Where(pi =>
                                                string.Equals(pi.WalletCode, "bonus", StringComparison.OrdinalIgnoreCase))
                                                .Sum(pi => pi.Amount) - orderPositionPayments.Where(pi =>
                                                    string.Equals(pi.WalletCode, "discount", StringComparison.OrdinalIgnoreCase))
                                                .Sum(pi => pi.Amount);

                            // The order id comes from the order built above; the close result
                            // feeds the print document.
                            var closeResult = PosOperationExecutor.Do(
                                PosOperationFactory.CloseOrder.WithGlobalRequestId(GlobalRequestId).WithLogging()
                                    .WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                                new CloseOrderArgs(order.Id, chequeSum));

                            lock (VelmeRixCommon.OrderStateLockAnchor)
                            {
                                dbOrder.State = ChequeStateEnum.CloseComplete;
                                repoOrders.Save(dbOrder);
                            }

                            resp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument(closeResult, Settings.Print);
                        }
                        catch (Exception)
                        {
                            // On any failure in this branch, every position of the order is marked
                            // unchecked again. The exception is then rethrown to the outer catch,
                            // so a later cheque has to check the positions again.
                            repoOrderPositions.ChequeCheckAllPositions(Param.Cheque.ChequeData.OrderGuid,
                                isChequeChecked: false);
                            throw;
                        }
                    }
                    else
                    {
                        // An order that is already closed only gets a cheque footer for printing.
                        var chequeFooterResult = PosOperationExecutor
                            .Do(
                                PosOperationFactory.ChequeFooter.WithGlobalRequestId(GlobalRequestId).WithLogging()
                                    .WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                                new ChequeFooterArgs(new Guid(Param.Cheque.ChequeData.OrderGuid)));

                        resp.TRResponse.PrintDocument =
                            TRResponseFactory.GetPrintDocument(chequeFooterResult, Settings.Print);
                    }
                }
                else
                {
                    // While unchecked positions remain, the print document is built from a null
                    // close result.
                    resp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument((CloseResult) null, Settings.Print);
                }

                // A successful run always terminates the transaction and sends no order
                // modification.
                resp.Result = ModifyOrderTransactionResult.TerminateTransaction;
                resp.TRResponse.ModifyOrder = null;
                return resp;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                var paymentList = repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                // If the order has stored payments, the error goes back to the caller with code -1
                // and Continue.
                if (paymentList.Any())
                {
                    resp.Result = ModifyOrderTransactionResult.Continue;
                    resp.TRResponse.ErrorCode = -1;
                    resp.TRResponse.ErrorText = ex.Message;
                    resp.TRResponse.ModifyOrder = null;

                    return resp;
                }

                Logger.Warn("В заказе [" + Param.Cheque.ChequeData.OrderGuid +
                            "] отсутствуют платежи или скидки Solvonor");
                Logger.Warn("Разрешаем кассе закрыть заказ");
                // With no stored payments, the order is marked CloseError and the transaction is
                // terminated with a print document built from a null close result.
                lock (VelmeRixCommon.OrderStateLockAnchor)
                {
                    dbOrder.State = ChequeStateEnum.CloseError;
                    repoOrders.Save(dbOrder);
                }
                resp.Result = ModifyOrderTransactionResult.TerminateTransaction;
                resp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument((CloseResult) null, Settings.Print);
                resp.TRResponse.ModifyOrder = null;
                return resp;
            }
        }

        /// <summary>
        /// Stamps each position with the cheque guid and the checked flag, and refreshes product
        /// and money fields from the matching cheque line. All positions are saved in one call at
        /// the end. Price comes straight from the line; the other values come from the converter's
        /// output.
        /// </summary>
        private void UpdateOrderPositions(IList<OrderPositionInfo> orderPositions)
        {
            foreach (var orderPosition in orderPositions)
            {
                // Single throws if two cheque lines share the same Uni. A missing line is not
                // possible here because the caller already filtered on a match.
                var ll = Param.Cheque.ChequeData.Lines
                    .Single(l => string.Equals(l.Uni, orderPosition.Uni.ToString(), StringComparison.OrdinalIgnoreCase));
                var i = orderLinesConverter.ToOrderItem2Fr(ll);

                orderPosition.ChequeGuid = Param.Cheque.ChequeData.ChequeGuid;
                orderPosition.IsChequeChecked = true;
                orderPosition.ProductCode = i.ProductCode;
                orderPosition.ProductCategory = i.ProductCategory;
                orderPosition.ProductName = i.ProductName;
                orderPosition.Amount = i.Sum;
                orderPosition.Price = ll.Price;
                // The converter's Amount is the quantity here; the money amount comes from its
                // Sum.
                orderPosition.Quantity = Convert.ToDecimal(i.Amount);
                orderPosition.AfterDiscountAmount = i.SumAfterDiscount;
                orderPosition.DiscountAmount = i.Discount;
                orderPosition.ExtraChargeAmount = i.Extracharge;
            }

            repoOrderPositions.SavePositions(orderPositions);
        }

        /// <summary>
        /// Converts the fiscal bindings into position records and saves them as a batch, logging
        /// before and after.
        /// </summary>
        private void InsertOrderPositions(IEnumerable<OrderPositionFiscalBindingResult> bindings)
        {
            Logger.Debug("Positions for order without precheque. Order guid:[" + Param.Cheque.ChequeData.OrderGuid +
                         "]");

            var orderPositions = bindings.Select(b => b.ToOrderPositionInfo()).ToList();
            repoOrderPositions.SavePositions(orderPositions);

            Logger.Debug("order positions for order [" + Param.Cheque.ChequeData.OrderGuid + "] inserted");
        }
    }
}
