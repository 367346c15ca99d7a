/*
 * Closes the cheque for one order, keeping a local order store in step with the external POS. It
 * first makes sure a local order record exists. When the order has no stored positions and no
 * precheque, it seeds positions from the Rk7Order. It then updates the stored positions that
 * appear in the request's cheque lines and moves the order's payments onto the cheque guid. If the
 * cheque-check flag test passes, it calls UpdateOrder, then Precheque (only when no precheque
 * exists), then CloseOrder, saving each order state change under a shared lock; an already closed
 * order gets only a ChequeFooter. Failures give an error result only when the order has payments;
 * otherwise the order is marked CloseError and the till may close.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pos.Api.v2.Contracts;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Operations;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Module.Rk7XmlInterface.Client.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    /// <summary>
    /// Transaction whose Execute runs the order cheque close flow; the base receives the workflow,
    /// executor, metrics, classificator provider, settings, parameters and a logger for this class.
    /// </summary>
    public sealed class SaleChModeTransactionMultiFrAnonymous : TransactionBase
    {
        #region Private Fields
        
        /// <summary>
        /// Local repositories for orders, their positions and their payments; every step below
        /// reads and writes through them, keyed by the order guid from the cheque data.
        /// </summary>
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPaymentInfoRepository repoPayments;
        /// <summary>
        /// Used only as the fallback source of the waiter name when the cheque data carries none.
        /// </summary>
        private readonly IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider;
        /// <summary>
        /// Converts each cheque line into the sums stored on a position in UpdateOrderPositions.
        /// </summary>
        private readonly OrderLinesConverter orderLinesConverter;
        /// <summary>
        /// Source of the positions inserted when the local store has none for the order.
        /// </summary>
        private readonly Rk7Order rk7Order;

        #endregion

        #region Constructors

        /// <summary>
        /// Stores the dependencies; two base arguments are passed as null.
        /// </summary>
        public SaleChModeTransactionMultiFrAnonymous(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            RkAppSettings settings,
            Rk7Order rk7Order,
            TransactionsExParam param,
            OrderLinesConverter orderLinesConverter)
            : base(
                  posOperationFactory,
                  posOperationExecutor,
                  posMetricSender,
                  rk7ClassificatorsDataProvider,
                  null,
                  null,
                  settings,
                  param,
                  NLog.LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
            this.orderLinesConverter = orderLinesConverter;
            this.rk7OrderListDataProvider = rk7OrderListDataProvider;
            this.rk7Order = rk7Order;
        }

        #endregion

        /// <summary>
        /// Entry point called through TransactionBase; all the work happens in ProcessOrderCheque.
        /// </summary>
        protected override TransactionsExResp Execute()
        {
            // Отработка закрытия чека по заказу
            return ProcessOrderCheque();
        }

        /// <summary>
        /// Returns Result 0 on success or when an order without payments fails, and Result 1 with
        /// ErrorCode -1 when a failure occurs on an order that has payments.
        /// </summary>
        private TransactionsExResp ProcessOrderCheque()
        {
            var tranRsp = new TransactionsExResp();

            // ... проверить наличие заказа в базе по orderGUID
            var order = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid);

            // ... если отсутствует, то вставить информацию о заказе в базу
            if (order == null)
            {
                // CashierName is null when Persons is empty. A blank FiscalDocumentNumber gives
                // null and a blank GuestCount gives 0; non-numeric text makes int.Parse throw.
                // Because this runs before the try, such errors leave the method rather than
                // reaching the catch below.
                order = new OrderInfo
                {
                    Guid = Param.Cheque.ChequeData.OrderGuid,
                    Number = Param.Cheque.ChequeData.OrderNumber,
                    State = ChequeStateEnum.Draft,
                    CashierName = Param.Cheque.ChequeData.Persons.FirstOrDefault()?.Name,
                    FiscalChequeNumber = string.IsNullOrWhiteSpace(Param.Cheque.ChequeData.FiscalDocumentNumber) ? (int?)null : int.Parse(Param.Cheque.ChequeData.FiscalDocumentNumber),
                    GuestCount = string.IsNullOrWhiteSpace(Param.Cheque.ChequeData.GuestCount) ? 0 : int.Parse(Param.Cheque.ChequeData.GuestCount),
                    TableNumber = Param.Cheque.ChequeData.TableName
                };

                // Saved before the try so that the catch can always set and save the order's
                // state.
                repoOrders.Save(order);
            }

            try
            {
                // ... если в базе нет позиций по заказу и не был закрыт предварительный чек
                if (!repoOrderPositions.HasPositions(Param.Cheque.ChequeData.OrderGuid) && !order.HasPrecheque())
                {
                    // ... то вставить в базу указанные позиции (из запроса)
                    var positionBindings = rk7Order.Sessions.GetOrderPositions().Select(op => op.ToOrderPositionBindingResult(rk7Order.Guid)).Select(oi =>
                    {
                        // ... при вставке все позиции должны быть по валютному пузырю по умолчанию
                        oi.FrCode = Settings.Rkeeper.FiscalCalcCurrencyDefaultGuid.ToString("B");

                        return oi;
                    }).ToList();

                    // Seeding happens only on the first pass for an order; once positions exist
                    // this branch is skipped, and its stored payments are cleared as well.
                    InsertOrderPositions(positionBindings);

                    // ... удаляем все платежи по заказу, т.к. заказ еще не закрывался в IBM POS
                    repoPayments.RemoveByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                }

                // ... для отсечения позиций переданных, но при этом отсутствующих в локальной базе
                IList<OrderPositionInfo> orderPositions = repoOrderPositions.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid)
                                                       .Where(opi => Param.Cheque.ChequeData.Lines.Any(l => string.Equals(l.Uni, opi.Uni.ToString(), StringComparison.OrdinalIgnoreCase)))
                                                       .ToList();

                // Only positions whose Uni matches a cheque line (case-insensitive text compare)
                // are updated; stored positions without a matching line keep their old values and
                // flags.
                UpdateOrderPositions(orderPositions);
                
                // ... обновить guid чека и если все позиции вернулись, то поставить признак проверки чека
                var chequeSucceed = !repoOrderPositions.HasChequePositions(Param.Cheque.ChequeData.OrderGuid, false);

                // Payments are rebound to the cheque using the first matched position's FrGuid, or
                // the first currency guid when it is null; with no matched positions the index
                // throws and the outer catch handles it.
                repoPayments.ChangeChequeGuid(Param.Cheque.ChequeData.OrderGuid,
                                              orderPositions[0].FrGuid ?? Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B"),
                                              Param.Cheque.ChequeData.ChequeGuid);

                // если есть сработавшие позиции в IBM POS, то делаем закрытие чека в нашей базе
                // и в IBM POS
                if (chequeSucceed)
                {
                    // An order that is not yet closed goes through the full close sequence; an
                    // already closed one only gets a footer document.
                    if (!order.IsClosed())
                    {
                        // Any failure here resets the cheque-check flags before rethrowing, so the
                        // outer catch still decides the result.
                        try
                        {
                            // Меняем валюту обработки сумм по позициям из 3-го валютного пузыря в 1-й, 
                            // чтобы в закрытии заказа в IBM POS суммы были в 1-й валюте пузыря.
                            orderPositions = repoOrderPositions.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid).Select(opi =>
                            {
                                // Guids are compared as "B"-format strings ignoring case.
                                // Positions on the first or second currency guid are kept
                                // unchanged. Any other position, for example one seeded with the
                                // default guid and Amount 150, becomes a first-currency position
                                // with Price, Amount and all discount sums set to 0.
                                if (Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B").Equals(opi.FrGuid, StringComparison.OrdinalIgnoreCase) ||
                                    Settings.Rkeeper.FiscalCalcCurrencyGuid2.ToString("B").Equals(opi.FrGuid, StringComparison.OrdinalIgnoreCase))
                                {
                                    return opi;
                                }
                                opi.FrGuid = Settings.Rkeeper.FiscalCalcCurrencyGuid1.ToString("B");
                                
                                // ... производим обнуление сумм позиций
                                opi.Price = decimal.Zero;
                                opi.Amount = decimal.Zero;
                                opi.AfterDiscountAmount = decimal.Zero;
                                opi.DiscountAmount = decimal.Zero;
                                opi.ExtraChargeAmount = decimal.Zero;

                                return opi;
                            }).ToList(); // <- формирует список по полученным позициям ;)

                            // Payments are read after ChangeChequeGuid, so they already carry the
                            // current cheque guid.
                            var payments = repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                            var waiterName = Param.Cheque.ChequeData.GetWaiterName() ??
                                                rk7OrderListDataProvider.GetWaiterName(Param.Cheque.ChequeData.OrderGuid);

                            // The order passed to the POS is built from the reworked position
                            // list, so positions moved to the first currency are sent with zero
                            // sums.
                            var order2Pay = order.ToOrder(waiterName, orderPositions);
                            var appliedLimits = new List<ProductLimit>();

                            // Each POS call carries the global request id, logging, metrics and
                            // the station code; the limits array is always empty here.
                            var checkinResult = PosOperationExecutor.Do(PosOperationFactory.UpdateOrder.WithGlobalRequestId(GlobalRequestId)
                                                                                                       .WithLogging()
                                                                                                       .WithMetrics(PosMetricSender)
                                                                                                       .WithTerminalInfo(Param?.Cheque?.StationCode),
                                                                        new OrderAndLimits(order2Pay, appliedLimits.ToArray()));

                            checkinResult.ToAppliedDiscounts();

                            // Entries whose wallet code is "discount" (any case) are excluded from
                            // the wallet payment conversion.
                            payments.Where(op => !string.Equals(op.WalletCode, "discount", StringComparison.OrdinalIgnoreCase))
                                    .ToWalletPayments();

                            // Проводим предварительный расчет только если 
                            // предварительный чек еще не закрывался
                            if (!order.HasPrecheque())
                            {
                                // ... передать позиции в IBM POS по вызову: Precheque
                                PosOperationExecutor.Do(PosOperationFactory.Precheque.WithGlobalRequestId(GlobalRequestId)
                                                                                     .WithLogging()
                                                                                     .WithMetrics(PosMetricSender)
                                                                                     .WithTerminalInfo(Param?.Cheque?.StationCode),
                                                        new OrderAndLimits(order2Pay, appliedLimits.ToArray()));

                                // ... обновить состояние заказа завершением предварительного закрытия;
                                lock (VelmeRixCommon.OrderStateLockAnchor)
                                {
                                    // Every state change takes
                                    // VelmeRixCommon.OrderStateLockAnchor, so it is serialized
                                    // with other code that locks the same object.
                                    order.State = ChequeStateEnum.PrechequeComplete;
                                    repoOrders.Save(order);
                                }
                            }

                            // Для предотвращения повторного принятия платежа от платежной системы 
                            // поменяем состояние заказа на "CloseInProgress" 
                            lock (VelmeRixCommon.OrderStateLockAnchor)
                            {
                                // Saved before CloseOrder, so this state persists even if the
                                // close throws; the outer catch may later replace it with
                                // CloseError when there are no payments.
                                order.State = ChequeStateEnum.CloseInProgress;
                                repoOrders.Save(order);
                            }

                            // Positions and payments are read again from the repositories, so the
                            // total below is based on stored values, not on the list sent to
                            // UpdateOrder.
                            orderPositions = repoOrderPositions.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                            payments = repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);

                            // определение итоговой суммы к доплате
                            var totalSum = orderPositions.GetAfterDiscountAmountSum() -
                                           payments.Where(pi => string.Equals(pi.WalletCode, "bonus", StringComparison.OrdinalIgnoreCase))
                                                   .Sum(pi => pi.Amount) -
                                           payments.Where(pi => string.Equals(pi.WalletCode, "discount", StringComparison.OrdinalIgnoreCase))
                                                   .Sum(pi => pi.Amount);
                            // Проводим закрытие заказа в IBM POS
                            var closeResult = PosOperationExecutor.Do(PosOperationFactory.CloseOrder.WithGlobalRequestId(GlobalRequestId)
                                                                                                    .WithLogging()
                                                                                                    .WithMetrics(PosMetricSender)
                                                                                                    .WithTerminalInfo(Param?.Cheque?.StationCode),
                                                        new CloseOrderArgs(order2Pay.Id, totalSum));

                            // ... обновить состояние заказа завершением закрытия;
                            lock (VelmeRixCommon.OrderStateLockAnchor)
                            {
                                order.State = ChequeStateEnum.CloseComplete;

                                repoOrders.Save(order);
                            }

                            // The printed document comes from the close result combined with the
                            // print settings.
                            tranRsp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument(closeResult, Settings.Print);
                        }
                        catch (Exception)
                        {
                            // если при закрытии заказа произошла ошибка, то в локальной базе скинуть у позиций CHEQUE_CHECKED,
                            // чтобы в следующий раз при проведении процедуры синхронизации все прошло успешно.
                            repoOrderPositions.ChequeCheckAllPositions(Param.Cheque.ChequeData.OrderGuid, false);
                            // Rethrown so the outer catch logs the error and builds the response.
                            throw;
                        }

                    }
                    else
                    {
                        // The order guid string is parsed with new Guid, which throws on malformed
                        // text; that error ends up in the outer catch.
                        var chequeFooterResult = PosOperationExecutor.Do(PosOperationFactory.ChequeFooter.WithGlobalRequestId(GlobalRequestId)
                                                                                        .WithLogging()
                                                                                        .WithMetrics(PosMetricSender)
                                                                                        .WithTerminalInfo(Param?.Cheque?.StationCode),
                                                        new ChequeFooterArgs(new Guid(Param.Cheque.ChequeData.OrderGuid)));
                        

                        tranRsp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument(chequeFooterResult, Settings.Print);
                    }
                }
                else
                {
                    // When the flag test fails, nothing is sent to the POS and the response
                    // carries a print document built from a null close result.
                    tranRsp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument((CloseResult)null, Settings.Print);
                }

                // Success path: Result 0 and no order modification returned to the till.
                tranRsp.Result = 0;
                tranRsp.TRResponse.ModifyOrder = null;

                return tranRsp;
            }
            catch (Exception ex)
            {
                // Reached by any error inside the try, including those rethrown by the inner catch
                // after the flags were reset.
                Logger.Error(ex);

                // вернуть признак ошибки
                var payments = repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);

                // When the order has any stored payment, the error is reported to the till with
                // the exception message and the order state is left as it was.
                if (payments.Any())
                {
                    tranRsp.Result = 1;
                    tranRsp.TRResponse.ErrorCode = -1;
                    tranRsp.TRResponse.ErrorText = ex.Message;
                    tranRsp.TRResponse.ModifyOrder = null;

                    return tranRsp;
                }

                // Without payments the failure is only logged, and the order is marked CloseError
                // so the till can finish closing on its own.
                Logger.Warn($"В заказе [{Param.Cheque.ChequeData.OrderGuid}] отсутствуют платежи или скидки Solvonor");
                Logger.Warn($"Разрешаем кассе закрыть заказ");

                lock (VelmeRixCommon.OrderStateLockAnchor)
                {
                    order.State = ChequeStateEnum.CloseError;
                    repoOrders.Save(order);
                }

                // The till receives success with an empty-close print document, just as when the
                // flag test fails.
                tranRsp.Result = 0;
                tranRsp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument((CloseResult)null, Settings.Print);
                tranRsp.TRResponse.ModifyOrder = null;

                return tranRsp;
            }
        }

        /// <summary>
        /// Copies converted sums from each position's matching cheque line, marks it as checked for
        /// this cheque, and saves the whole list in one call.
        /// </summary>
        private void UpdateOrderPositions(IList<OrderPositionInfo> orderPositions)
        {
            foreach (var orderPosition in orderPositions)
            {
                // ... конвертация сумм из РК->POS.IBM с начислением скидки и наценки:
                var line = Param.Cheque.ChequeData.Lines.Single(l => string.Equals(l.Uni, orderPosition.Uni.ToString(), StringComparison.OrdinalIgnoreCase));
                // The converter produces the product data and sums; Price is taken from the raw
                // line instead of the converted item.
                var orderItem = orderLinesConverter.ToOrderItem2Fr(line);

                // ChequeGuid and IsChequeChecked tie the position to this cheque; the checked flag
                // drives the test made after this method returns.
                orderPosition.ChequeGuid = Param.Cheque.ChequeData.ChequeGuid;
                orderPosition.IsChequeChecked = true;
                
                orderPosition.ProductCode = orderItem.ProductCode;
                orderPosition.ProductCategory = orderItem.ProductCategory;
                orderPosition.ProductName = orderItem.ProductName;
                orderPosition.Amount = orderItem.Sum;
                orderPosition.Price = line.Price;
                // The converted quantity is turned into a decimal for storage.
                orderPosition.Quantity = Convert.ToDecimal(orderItem.Amount);
                orderPosition.AfterDiscountAmount = orderItem.SumAfterDiscount;
                orderPosition.DiscountAmount = orderItem.Discount;
                orderPosition.ExtraChargeAmount = orderItem.Extracharge;
            }

            // One save for all positions; an empty list still calls SavePositions.
            repoOrderPositions.SavePositions(orderPositions);
        }

        /// <summary>
        /// Maps each fiscal binding to a stored position and saves them in one call, with debug
        /// logs before and after.
        /// </summary>
        private void InsertOrderPositions(IEnumerable<OrderPositionFiscalBindingResult> bindings)
        {
            Logger.Debug($"Positions for order without precheque. Order guid:[{Param.Cheque.ChequeData.OrderGuid}]");

            var orderPositions = bindings.Select(b => b.ToOrderPositionInfo()).ToList();

            repoOrderPositions.SavePositions(orderPositions);

            Logger.Debug($"order positions for order [{Param.Cheque.ChequeData.OrderGuid}] inserted");
        }
    }
}
