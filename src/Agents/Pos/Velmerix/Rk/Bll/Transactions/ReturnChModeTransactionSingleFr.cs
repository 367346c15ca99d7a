/*
 * Processes a return by matching the cheque to a stored order record and, when Solvonor bonuses,
 * payments or discounts are present, issuing one refund operation. The order is fetched by the
 * cheque's order Guid, or built and saved as a draft. Its Guid is passed to the refund. The order
 * is then reset to Draft and saved again. A normal completion returns a response telling the till
 * to clear MCR payments and delete interface payments and discounts.
 */
using System;
using System.Linq;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Agents.Pos.Core.Metrics;
using NLog;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Pos.Api.v2.Contracts;
using System.Collections.Generic;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public sealed class ReturnChModeTransactionSingleFr : TransactionBase
    {
        private readonly IOrderInfoRepository repoOrders;
        public ReturnChModeTransactionSingleFr(IVelmerixWorkflow posOperationFactory, IOperationExecutor posOperationExecutor, MetricSender posMetricSender, IOrderInfoRepository repoOrders, RkAppSettings settings, TransactionsExParam param)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, null, settings, param, LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;
        }

        protected override TransactionsExResp Execute()
        {
            var order = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid);
            if (order is null)
            {
                // With no stored record, one is built from the cheque and saved first, so the
                // refund below has an order Guid to reference.
                order = Param.Cheque.ToOrderInfo(ChequeStateEnum.Draft);
                repoOrders.Save(order);
            }

            if (Param.Cheque.ChequeData.Payments.HasSolvonorBonuses(Settings.FfMode, Settings.TsMode) || Param.Cheque.ChequeData.Payments.HasSolvonorPayments(Settings.FfMode, Settings.TsMode) || Param.Cheque.ChequeData.Discounts.HasSolvonorDiscounts(Settings.FfMode, Settings.TsMode))
            {
                // Cancelled items come only from top-level lines that are neither modifiers
                // (LineType "modify", in any case) nor children, so a dish with two modifier
                // children yields one item.
                IList<CancelledOrderItem> failedToCommitSolvonorLines = Param.Cheque.ChequeData.Lines.Where(l => !string.Equals(l.LineType, "modify", StringComparison.OrdinalIgnoreCase) && !l.IsChild()).ToList().ToCanceledOrderItems();
                IList<WalletRefund> solvonorRefunds = Param.Cheque.ChequeData.ToWalletRefunds(Settings.FfMode, Settings.TsMode, Settings.BonusAsDiscount);
                var refundId = Guid.NewGuid();
                // new Guid(order.Guid) throws FormatException if the stored string is not a valid
                // Guid, which ends Execute before the state reset.
                PosOperationExecutor.Do(PosOperationFactory.Refund.WithGlobalRequestId(GlobalRequestId).WithLogging(true).WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                    new RefundArg(new Guid(order.Guid), refundId, solvonorRefunds.ToArray(), failedToCommitSolvonorLines.ToArray()));
            }

            // The reset and save happen whether or not a refund was sent.
            order.State = ChequeStateEnum.Draft;
            repoOrders.Save(order);
            return new TransactionsExResp
            {
                Result = 0,
                SolvonorException = null,
                TRResponse = new TRResponse
                {
                    PrintDocument = null,
                    ModifyOrder = new ModifyOrder
                    {
                        ClearMCRPayments = 1,
                        DeleteInterfacePayments = 1,
                        DeleteInterfaceDiscount = 1
                    }
                }
            };
        }
    }
}
