/*
 * Handles a precheque request for an order whose positions carry an FrGuid, and sends the pos
 * precheque only once no unflagged positions remain. Execute loads or creates the stored order and
 * seeds its positions from fiscal bindings the first time. It then copies this cheque's line data
 * onto the matching positions and flags them. When the repository reports nothing left unflagged,
 * positions whose FrGuid matches neither configured fiscal currency are turned into zero-amount
 * lines, UpdateOrder and Precheque are sent, and the order is marked complete. Earlier prechecks
 * only update storage and make no pos call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Xml;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public sealed class OrderBillChModeTransactionMultiFr : TransactionBase
    {

        /// <summary>
        /// Source of the position bindings, keyed by the order guid string; read only while the
        /// repository has no positions for the order.
        /// </summary>
        private readonly IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string> orderPositionBindingsDataProvider;

        /// <summary>
        /// Used only on the last precheque, to look up the waiter name when the cheque data does
        /// not supply one.
        /// </summary>
        private readonly IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider;

        private readonly IOrderInfoRepository repoOrders;

        private readonly IOrderPositionInfoRepository repoOrderPositions;

        private readonly OrderLinesConverter orderLinesConverter;

        public OrderBillChModeTransactionMultiFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string> orderPositionBindingsDataProvider,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            RkAppSettings settings,
            TransactionsExParam param,
            OrderLinesConverter orderLinesConverter)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, rk7ClassificatorsDataProvider, null, null, settings, param, LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;

            this.repoOrderPositions = repoOrderPositions;

            this.orderLinesConverter = orderLinesConverter;

            this.orderPositionBindingsDataProvider = orderPositionBindingsDataProvider;

            this.rk7OrderListDataProvider = rk7OrderListDataProvider;
        }

        /// <summary>
        /// Runs synchronously and sets Result to 0 whenever it completes; the steps must run in the
        /// order shown, because the last-precheque test depends on positions saved earlier.
        /// </summary>
        protected override TransactionsExResp Execute()
        {
            var resp = new TransactionsExResp();

            var order = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid);

            IList<OrderPositionInfo> orderPositions;

            // A missing order is built from the cheque. The cashier is the first person whose code
            // differs from the configured XML user code. A blank fiscal document number becomes
            // null and a blank guest count becomes 0, while non-numeric text makes Int32.Parse
            // throw FormatException.
            if (order == null)
            {
                order = new OrderInfo
                {
                    CheckGuid = Param.Cheque.ChequeData.ChequeGuid,
                    Guid = Param.Cheque.ChequeData.OrderGuid,
                    Number = Param.Cheque.ChequeData.OrderNumber,
                    OrderXml = XmlSerializerHelper.Current.SerializeToXml(Param.Cheque, Encoding.UTF8),
                    State = ChequeStateEnum.PrechequeInProgress,
                    CashierName = Param.Cheque.ChequeData.Persons.FirstOrDefault(p => !String.Equals(p.Code, Settings.TsMode.XmlUser.Code.ToString(), StringComparison.OrdinalIgnoreCase))?.Name,
                    FiscalChequeNumber = String.IsNullOrWhiteSpace(Param.Cheque.ChequeData.FiscalDocumentNumber) ? (int?)null : Int32.Parse(Param.Cheque.ChequeData.FiscalDocumentNumber),
                    GuestCount = String.IsNullOrWhiteSpace(Param.Cheque.ChequeData.GuestCount) ? 0 : Int32.Parse(Param.Cheque.ChequeData.GuestCount),
                    TableNumber = Param.Cheque.ChequeData.TableName,
                };
            }
            else
            {
                // An existing order keeps its stored fields, and only its state is moved back to
                // in progress.
                order.State = ChequeStateEnum.PrechequeInProgress;
            }

            // Saved before any pos call, so if a later step throws, the order stays
            // PrechequeInProgress.
            repoOrders.Save(order);

            // Positions are seeded once per order. The bindings call is blocked on with
            // GetAwaiter().GetResult(), and later prechecks reuse the stored rows.
            if (!repoOrderPositions.HasPositions(Param.Cheque.ChequeData.OrderGuid))
            {
                var bindings = orderPositionBindingsDataProvider.GetFilteredDataAsync(Param.Cheque.ChequeData.OrderGuid).GetAwaiter().GetResult();
                InsertOrderPositions(bindings);
            }

            // Only stored positions whose Uni, as text, matches a cheque line's Uni ignoring case
            // belong to this precheque; the order's other positions are left untouched here.
            orderPositions = repoOrderPositions
                .GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid)
                .Where(op => Param.Cheque.ChequeData.Lines.Any(l => String.Equals(l.Uni, op.Uni.ToString(), StringComparison.OrdinalIgnoreCase)))
                .ToList();

            // Must run before the last-precheque test, because it flags and saves these positions,
            // and that is what the repository query then sees.
            UpdateOrderPositions(orderPositions);

            // True only when HasPrechequePositions with false reports nothing after this cheque's
            // positions were saved, and at least one stored position matched this cheque. A cheque
            // matching no position never counts as last.
            var isLastPrecheque = !repoOrderPositions.HasPrechequePositions(Param.Cheque.ChequeData.OrderGuid, false) && orderPositions.Any();

            CheckinResult operationOutput = null;

            if (isLastPrecheque)
            {
                Logger.Debug(
                    $"Last precheque [{Param.Cheque.ChequeData.ChequeGuid}] for order [{Param.Cheque.ChequeData.OrderGuid}]");

                // All of the order's positions are reloaded, not only this cheque's, so the pos
                // order carries the full order.
                orderPositions = repoOrderPositions
                    .GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid)
                    .Select(opi =>
                    {
                        // The guids are compared in Guid "B" form, which includes the braces,
                        // ignoring case. Positions already on either configured fiscal currency
                        // keep their values.
                        if (Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B").Equals(opi.FrGuid, StringComparison.OrdinalIgnoreCase) ||
                            Settings.Rkeeper.FiscalCalcCurrencyGuid2.ToString("B").Equals(opi.FrGuid, StringComparison.OrdinalIgnoreCase))
                        {
                            return opi;
                        }

                        // Any other position is moved onto the first fiscal currency with its
                        // price and every amount set to 0, while quantity and product data stay.
                        // For example, 2 items at 150 become 2 items at 0. These changes are not
                        // saved to the repository; they only shape the pos order.
                        opi.FrGuid = Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B");
                        opi.Price = 0;
                        opi.Amount = 0;
                        opi.AfterDiscountAmount = 0;
                        opi.DiscountAmount = 0;
                        opi.ExtraChargeAmount = 0;
                        return opi;
                    })
                    .ToList();

                // The waiter name from the cheque wins; the order list provider is queried only
                // when that name is null.
                var waiterName = Param.Cheque.ChequeData.GetWaiterName() ?? rk7OrderListDataProvider.GetWaiterName(Param.Cheque.ChequeData.OrderGuid);

                var posOrder = order.ToOrder(waiterName, orderPositions);

                // No product limits are sent on this path; both calls receive an empty array.
                var limits = new List<ProductLimit>();

                // UpdateOrder is sent first and its result is discarded. Precheque then receives
                // the same order, and its CheckinResult feeds the print document.
                PosOperationExecutor
                    .Do<OrderAndLimits, CheckinResult>(PosOperationFactory
                        .UpdateOrder
                        .WithGlobalRequestId(GlobalRequestId)
                        .WithLogging()
                        .WithMetrics(PosMetricSender)
                        .WithTerminalInfo(Param?.Cheque?.StationCode),
                        new OrderAndLimits(posOrder, limits.ToArray()));

                operationOutput = PosOperationExecutor
                    .Do<OrderAndLimits, CheckinResult>(PosOperationFactory
                        .Precheque
                        .WithGlobalRequestId(GlobalRequestId)
                        .WithLogging()
                        .WithMetrics(PosMetricSender)
                        .WithTerminalInfo(Param?.Cheque?.StationCode),
                        new OrderAndLimits(posOrder, limits.ToArray()));

                // Completion is saved only after both pos calls return.
                order.State = ChequeStateEnum.PrechequeComplete;

                repoOrders.Save(order);
            }
            else
            {
                Logger.Debug(
                    $"Intermediate or first precheque [{Param.Cheque.ChequeData.ChequeGuid}] for order [{Param.Cheque.ChequeData.OrderGuid}]");
            }

            // On intermediate prechecks, operationOutput is still null when it reaches
            // GetPrintDocument.
            resp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument(operationOutput, Settings.Print);
            resp.Result = 0;
            resp.TRResponse.ModifyOrder = null;

            return resp;
        }

        /// <summary>
        /// Converts each binding to a position with ToOrderPositionInfo and stores the whole list
        /// in one SavePositions call.
        /// </summary>
        private void InsertOrderPositions(IEnumerable<OrderPositionFiscalBindingResult> bindings)
        {
            Logger.Debug($"First precheque for order:[{Param.Cheque.ChequeData.OrderGuid}]");

            var opis = bindings
                .Select(b => b.ToOrderPositionInfo())
                .ToList();

            repoOrderPositions.SavePositions(opis);

            Logger.Debug($"order positions for order [{Param.Cheque.ChequeData.OrderGuid}] inserted");
        }

        /// <summary>
        /// Overwrites each position's product and money fields from its cheque line. Price comes
        /// straight from the line, the rest comes from the ToOrderItem2Fr conversion, and the
        /// quantity is converted to decimal. Single throws InvalidOperationException if two cheque
        /// lines share a Uni. A missing line cannot occur, because the caller passes only matched
        /// positions.
        /// </summary>
        private void UpdateOrderPositions(IList<OrderPositionInfo> orderPositions)
        {
            foreach (var orderPositionInfo in orderPositions)
            {
                var chequeLine = Param.Cheque.ChequeData.Lines.Single(l => String.Equals(l.Uni, orderPositionInfo.Uni.ToString(), StringComparison.OrdinalIgnoreCase));

                var product = orderLinesConverter.ToOrderItem2Fr(chequeLine);

                orderPositionInfo.IsPrechequeChecked = true;
                orderPositionInfo.PrechequeGuid = Param.Cheque.ChequeData.ChequeGuid;
                orderPositionInfo.ProductCode = product.ProductCode;
                orderPositionInfo.ProductCategory = product.ProductCategory;
                orderPositionInfo.ProductName = product.ProductName;
                orderPositionInfo.Amount = product.Sum;
                orderPositionInfo.Price = chequeLine.Price;
                orderPositionInfo.Quantity = Convert.ToDecimal(product.Amount);
                orderPositionInfo.AfterDiscountAmount = product.SumAfterDiscount;
                orderPositionInfo.DiscountAmount = product.Discount;
                orderPositionInfo.ExtraChargeAmount = product.Extracharge;
            }

            // All updated positions are saved together after the loop, including the precheque
            // flag and guid.
            repoOrderPositions.SavePositions(orderPositions);

            Logger.Debug($"order positions for precheque [{Param.Cheque.ChequeData.ChequeGuid}] updated");
        }
    }
}
