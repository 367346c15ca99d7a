/*
 * Handles a sale by running the cheque through the Velmerix workflow in a fixed order. It first
 * updates the order to get applied discounts and wallet payments, creates a pre-cheque once, pays
 * when Solvonor items are present, and then closes the order with a bonus base sum. After each
 * stage it saves the local order record's new state under a shared lock, so the stored state shows
 * how far the sequence got. On any failure it returns an error when the cheque holds Solvonor
 * bonuses, payments or discounts. Otherwise it marks the order CloseError and returns success so
 * the till can close it.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Converters;
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
    using Agents.Pos.Velmerix.Rk.Bll.Helpers;
    using Agents.Pos.Velmerix.Rk.Bll.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using NLog.LayoutRenderers;

    using global::Pos.Api.v2.Contracts;

    using Guid = System.Guid;
    using OperationsHelper = Agents.Pos.Velmerix.Rk.Bll.Common.OperationsHelper;
    using CoreOperationsHelper = Agents.Pos.Core.Operations.OperationsHelper;

    /// <summary>
    /// Each instance serves one TransactionsExParam, and every stage reads the cheque from Param.
    /// </summary>
    public class SaleChModeTransactionSingleFr : TransactionBase
    {
        private readonly IOrderInfoRepository repoOrders;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;

        /// <summary>
        /// Supplies the NLog class logger to the protected overload, which a subclass can call with
        /// its own logger.
        /// </summary>
        public SaleChModeTransactionSingleFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            Agents.Pos.Common.DataProvider.IFilteredDataProvider<Module.Rk7XmlInterface.Client.Dto.Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IOrderInfoRepository repoOrders,
            RkAppSettings settings,
            TransactionsExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
            : this(posOperationFactory, posOperationExecutor, posMetricSender, rk7ClassificatorsDataProvider, repoOrders, settings, param,
                orderConverter, productLimitsFactory, NLog.LogManager.GetCurrentClassLogger())
        {
        }

        /// <summary>
        /// Passes null for the RK7 client and credentials, so Rk7Client and Rk7Credentials are null
        /// in this class and its subclasses.
        /// </summary>
        protected SaleChModeTransactionSingleFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            Agents.Pos.Common.DataProvider.IFilteredDataProvider<Module.Rk7XmlInterface.Client.Dto.Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IOrderInfoRepository repoOrders,
            RkAppSettings settings,
            TransactionsExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            NLog.ILogger logger)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, rk7ClassificatorsDataProvider, null, null, settings, param, logger)
        {
            this.repoOrders = repoOrders;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
        }

        /// <summary>
        /// Ensures a local order record exists before any stage runs: a missing record is created
        /// in Draft state and saved, so later state saves always have a record to update.
        /// </summary>
        protected override TransactionsExResp Execute()
        {
            var currentCheque = this.Param.Cheque;

            var orderInfo = this.repoOrders.GetByGuid(currentCheque.ChequeData.OrderGuid);
            if (orderInfo == null)
            {
                orderInfo = currentCheque.ToOrderInfo(ChequeStateEnum.Draft);
                this.repoOrders.Save(orderInfo);
            }

            // Exceptions from any workflow stage are caught here. The Solvonor branch below leaves
            // the stored state as the last completed stage saved it.
            try
            {
                return this.ExecuteInternal(orderInfo, currentCheque);
            }
            catch (Exception exception)
            {
                this.Logger.Error(exception);

                var response = new TransactionsExResp();
                var order = currentCheque.ChequeData;
                // If the cheque holds any Solvonor bonus, payment or discount, the response is
                // Result 1 with ErrorCode -1 and the exception message. These three checks repeat
                // HasAnySolvonorPays.
                if (order.Payments.HasSolvonorBonuses(this.Settings.FfMode, this.Settings.TsMode)
                    || order.Payments.HasSolvonorPayments(this.Settings.FfMode, this.Settings.TsMode)
                    || order.Discounts.HasSolvonorDiscounts(this.Settings.FfMode, this.Settings.TsMode))
                {
                    response.Result = 1;
                    response.TRResponse.ErrorCode = -1;
                    response.TRResponse.ErrorText = exception.Message;
                    response.TRResponse.ModifyOrder = null;
                    return response;
                }

                this.Logger.Warn($"В заказе [{order.OrderGuid}] отсутствуют платежи или скидки Solvonor");
                this.Logger.Warn("Разрешаем кассе закрыть заказ");

                // With no Solvonor items, the order is marked CloseError under the same lock the
                // normal stages use, and a Result 0 response is returned.
                lock (VelmeRixCommon.OrderStateLockAnchor)
                {
                    orderInfo.State = ChequeStateEnum.CloseError;
                    this.repoOrders.Save(orderInfo);
                }

                response.Result = 0;
                // The cast picks the CloseResult overload of GetPrintDocument for a null argument,
                // since no close result exists on this path.
                response.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument((CloseResult)null, this.Settings.Print);
                response.TRResponse.ModifyOrder = null;
                return response;
            }
        }

        /// <summary>
        /// Runs the stages in a fixed order. The converted order o and the limits are reused by
        /// UpdateOrder and Precheque, and CloseOrder uses o.Id.
        /// </summary>
        private TransactionsExResp ExecuteInternal(
            OrderInfo order,
            Cheque cheque)
        {
            // When IsClosed reports the stored order as closed, the method returns success with no
            // print document and sends nothing to the workflow.
            if (order.IsClosed())
            {
                // Заказ уже закрыт: операции по изменению заказа и оплатам не требуются
                return CreateOkResult();
            }

            // A fresh GUID on every call becomes the Pay transaction id, so a repeated call pays
            // under a different id.
            var fiscalChequeId = Guid.NewGuid();
            var o = this.orderConverter.ToOrder(cheque);
            // Limits come from the cheque lines and are copied to a new array for each stage that
            // sends them.
            var productLimits =  this.productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);

            var hasSolvonorDiscounts = cheque.ChequeData.Discounts.HasSolvonorDiscounts(this.Settings.FfMode, this.Settings.TsMode);

            // Wrappers apply from the inside out: allow-local flag, global request id, logging,
            // metrics, and finally terminal info with the station code. The allow-local flag is
            // true only when the cheque has no Solvonor discounts. The later stages use the same
            // chain without the flag.
            var checkInResult = this.PosOperationExecutor.Do<OrderAndLimits, CheckinResult>(
                OperationsHelper.WithTerminalInfo(
                CoreOperationsHelper.WithMetrics(
                CoreOperationsHelper.WithLogging(
                OperationsHelper.WithGlobalRequestId(
                OperationsHelper.SetAllowLocalOperation(
                    this.PosOperationFactory.UpdateOrder,
                    !hasSolvonorDiscounts),
                this.GlobalRequestId),
                true),
                this.PosMetricSender),
                this.Param?.Cheque?.StationCode),
                new OrderAndLimits(
                order: o,
                limits: productLimits.ToArray(),
                isAnonymousMa: false));

            // These are discounts taken from the check-in result. They are sent to Pay only when
            // the cheque itself carries Solvonor discounts.
            var posDiscounts = checkInResult.ToAppliedDiscounts();

            // Wallet payments are built from both the cheque data and the check-in result under
            // the FfMode and TsMode settings.
            IList<WalletPayment> walletPayments = PaymentWalletsFactory.GetPaymentWallets(
                cheque.ChequeData,
            checkInResult,
            this.Settings.FfMode,
            this.Settings.TsMode);
            
            // The pre-cheque is skipped whenever HasPrecheque returns true. After it succeeds the
            // state becomes PrechequeComplete before the pay stage.
            if (!order.HasPrecheque())
            {
                // создаем предчек
                this.PosOperationExecutor.Do<OrderAndLimits, CheckinResult>(
                    OperationsHelper.WithTerminalInfo(
                    CoreOperationsHelper.WithMetrics(
                    CoreOperationsHelper.WithLogging(
                    OperationsHelper.WithGlobalRequestId(
                        this.PosOperationFactory.Precheque,
                    this.GlobalRequestId),
                        true),
                    this.PosMetricSender),
                    this.Param?.Cheque?.StationCode),
                    new OrderAndLimits(
                    order: o,
                    limits: productLimits.ToArray(),
                    isAnonymousMa: false));

                // Every state change in this class is made and saved while holding
                // VelmeRixCommon.OrderStateLockAnchor, the same anchor the error path in Execute
                // uses.
                lock (VelmeRixCommon.OrderStateLockAnchor)
                {
                    order.State = ChequeStateEnum.PrechequeComplete;
                    this.repoOrders.Save(order);
                }
            }

            // оплата бонусами + скидка с пропуска
            if (walletPayments.Any() || posDiscounts.Any())
            {
                // Pay runs only when there is something to send (wallets or applied discounts) and
                // the cheque carries a Solvonor bonus, payment or discount. Otherwise no
                // PayComplete state is recorded.
                if (this.HasAnySolvonorPays(cheque.ChequeData))
                {
                    // The discounts argument is null unless the cheque has Solvonor discounts. For
                    // example, a cheque with only Solvonor bonuses sends wallets but no discounts,
                    // even when posDiscounts is not empty.
                    this.PosOperationExecutor.Do<PayArgs, object>(
                        OperationsHelper.WithTerminalInfo(
                        CoreOperationsHelper.WithMetrics(
                        CoreOperationsHelper.WithLogging(
                        OperationsHelper.WithGlobalRequestId(
                            this.PosOperationFactory.Pay,
                            this.GlobalRequestId),
                            true),
                        this.PosMetricSender),
                        this.Param?.Cheque?.StationCode),
                        new PayArgs(
                            orderId: new Guid(cheque.ChequeData.OrderGuid),
                            transactionId: fiscalChequeId,
                            payments: walletPayments.ToArray(),
                            discounts: this.HasSolvonorDiscounts(cheque.ChequeData) ? posDiscounts : null));

                    lock (VelmeRixCommon.OrderStateLockAnchor)
                    {
                        order.State = ChequeStateEnum.PayComplete;
                        this.repoOrders.Save(order);
                    }
                }
            }

            // CloseInProgress is saved before CloseOrder is called. If closing fails, this state
            // stays in the record unless the catch in Execute replaces it with CloseError.
            lock (VelmeRixCommon.OrderStateLockAnchor)
            {
                order.State = ChequeStateEnum.CloseInProgress;
                this.repoOrders.Save(order);
            }

            // The bonus base sum is computed from the cheque using the two mode settings and the
            // BonusAsDiscount group.
            var sumForBonus = cheque.ChequeData.GetSumForBonus(
                this.Settings.FfMode,
                this.Settings.TsMode,
                this.Settings.BonusAsDiscount);

            // This stage closes by o.Id from the converted order, whereas Pay used the cheque's
            // OrderGuid parsed into a Guid.
            var result = this.PosOperationExecutor.Do<CloseOrderArgs, CloseResult>(
                OperationsHelper.WithTerminalInfo(
                CoreOperationsHelper.WithMetrics(
                CoreOperationsHelper.WithLogging(
                OperationsHelper.WithGlobalRequestId(
                    this.PosOperationFactory.CloseOrder,
                this.GlobalRequestId),
                        true),
                this.PosMetricSender),
                this.Param?.Cheque?.StationCode),
                new CloseOrderArgs(
                    orderId: o.Id,
                    sumForBonus: sumForBonus));

            // CloseComplete is saved only after CloseOrder returns. The close result then becomes
            // the print document.
            lock (VelmeRixCommon.OrderStateLockAnchor)
            {
                order.State = ChequeStateEnum.CloseComplete;
                this.repoOrders.Save(order);
            }

            return CreateOkResult(TRResponseFactory.GetPrintDocument(result, this.Settings.Print));
        }

        /// <summary>
        /// The nested initializer sets properties on the TRResponse that TransactionsExResp already
        /// holds, rather than creating a new one. The catch in Execute writes to that same
        /// instance.
        /// </summary>
        private static TransactionsExResp CreateOkResult(PrintDocument printDocument = null)
        {
            return new TransactionsExResp
            {
                Result = 0,
                TRResponse = { ModifyOrder = null, PrintDocument = printDocument }
            };
        }

        /// <summary>
        /// Returns true when the cheque has a Solvonor bonus, payment or discount under the
        /// configured modes.
        /// </summary>
        protected bool HasAnySolvonorPays(ChequeData chequeData)
        {
            return chequeData.Payments.HasSolvonorBonuses(this.Settings.FfMode, this.Settings.TsMode)
                || chequeData.Payments.HasSolvonorPayments(this.Settings.FfMode, this.Settings.TsMode)
                || HasSolvonorDiscounts(chequeData);
        }

        private bool HasSolvonorDiscounts(ChequeData chequeData)
        {
            return chequeData.Discounts.HasSolvonorDiscounts(this.Settings.FfMode, this.Settings.TsMode);
        }
    }
}
