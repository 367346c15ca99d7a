/*
 * Refunds a returned cheque from the payments and positions stored in local repositories, not from
 * the cheque's own payment list. The factory picks this transaction when MultiFr is set. The order
 * record is loaded, or created as a draft. The cheque's stored payments, except discount wallets,
 * go out in one Refund operation, and then the cheque's positions are unmarked and its payments
 * deleted. The order is set to RefundInProgress during a refund and to RefundComplete once no
 * stored payments remain for the whole order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using NLog;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public sealed class ReturnChModeTransactionMultiFr : TransactionBase
    {
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPaymentInfoRepository repoPayments;

        public ReturnChModeTransactionMultiFr(IVelmerixWorkflow posOperationFactory, IOperationExecutor posOperationExecutor, MetricSender posMetricSender, IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions, IPaymentInfoRepository repoPayments, RkAppSettings settings, TransactionsExParam param) : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, null, settings, param, LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
        }

        protected override TransactionsExResp Execute()
        {
            return ProcessOrderCheque();
        }

        private TransactionsExResp ProcessOrderCheque()
        {
            // An order missing from the repository is created from the cheque as a Draft and
            // saved, so the state updates below always have a record to write.
            // FiscalDocumentNumber and GuestCount go through int.Parse, which throws on
            // non-numeric text. Blank values give null and 0.
            OrderInfo orderInfo = this.repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid);
            IList<PaymentInfo> paymentsInfo;
            IList<OrderPositionInfo> orderPositions;

            if (orderInfo == null)
            {
                orderInfo = new OrderInfo
                {
                    Guid = Param.Cheque.ChequeData.OrderGuid,
                    Number = Param.Cheque.ChequeData.OrderNumber,
                    State = ChequeStateEnum.Draft,
                    CashierName = Param.Cheque.ChequeData.Persons.FirstOrDefault()?.Name,
                    FiscalChequeNumber = !string.IsNullOrWhiteSpace(Param.Cheque.ChequeData.FiscalDocumentNumber) ? int.Parse(Param.Cheque.ChequeData.FiscalDocumentNumber) : (int?)null,
                    GuestCount = string.IsNullOrWhiteSpace(Param.Cheque.ChequeData.GuestCount) ? 0 : int.Parse(Param.Cheque.ChequeData.GuestCount),
                    TableNumber = Param.Cheque.ChequeData.TableName
                };

                this.repoOrders.Save(orderInfo);
            }

            // Payments and positions are looked up by the cheque GUID, so only this cheque's part
            // of the order is refunded.
            paymentsInfo = this.repoPayments.GetByChequeGuid(Param.Cheque.ChequeData.ChequeGuid);
            orderPositions = this.repoOrderPositions.GetByChequeGuid(Param.Cheque.ChequeData.ChequeGuid);

            // A cheque with no stored payments sends no Refund and leaves its positions untouched,
            // but it still reaches the state check below.
            if (paymentsInfo.Any())
            {
                // This state change and save run under the shared OrderStateLockAnchor, as does
                // the completion update further down.
                lock (VelmeRixCommon.OrderStateLockAnchor)
                {
                    orderInfo.State = ChequeStateEnum.RefundInProgress;
                    this.repoOrders.Save(orderInfo);
                }

                var cancelledItems = Param.Cheque.ChequeData.Lines.Where(l => !string.Equals(l.LineType, "modify", StringComparison.InvariantCultureIgnoreCase) && !l.IsChild())
                        .ToList()
                        .ToCanceledOrderItems();

                // Stored payments with wallet code discount, in any case, are excluded. The rest
                // are converted by ToWalletRefunds2Fr.
                var refunds = paymentsInfo.Where(pi => !string.Equals("discount", pi.WalletCode, StringComparison.OrdinalIgnoreCase)).ToWalletRefunds2Fr();

                Guid sessionGuid = Guid.NewGuid();
              
                PosOperationExecutor.Do(PosOperationFactory.Refund.WithGlobalRequestId(GlobalRequestId).WithLogging(true).WithMetrics(PosMetricSender).WithTerminalInfo(Param?.Cheque?.StationCode),
                    new RefundArg(
                        new Guid(orderInfo.Guid),
                        sessionGuid,
                        refunds.ToArray(),
                        cancelledItems.ToArray())
                );

                // Positions are unmarked and payments deleted only after the Refund call returns,
                // so these steps do not run if that call throws.
                UpdateOrderPositions(orderPositions);
                this.repoPayments.RemoveByChequeGuid(Param.Cheque.ChequeData.ChequeGuid);
            }

            // CheckState
            paymentsInfo = this.repoPayments.GetByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
            // The check covers the whole order. Say an order has cheques A and B, both with stored
            // payments, and only A is refunded. B's payments keep the order in RefundInProgress,
            // and refunding B later leaves none and sets RefundComplete. An order with no stored
            // payments at all goes straight to RefundComplete, even from Draft.
            if (!paymentsInfo.Any())
            {
                lock (VelmeRixCommon.OrderStateLockAnchor)
                {
                    orderInfo.State = ChequeStateEnum.RefundComplete;
                    this.repoOrders.Save(orderInfo);
                }
            }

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

        /// <summary>
        /// Clears the precheque and cheque marks and GUIDs on every position of the refunded
        /// cheque, then saves them all in one SavePositions call.
        /// </summary>
        private void UpdateOrderPositions(IList<OrderPositionInfo> orderPositions)
        {
            foreach (var orderPosition in orderPositions)
            {
                orderPosition.IsPrechequeChecked = false;
                orderPosition.PrechequeGuid = null;
                orderPosition.IsChequeChecked = false;
                orderPosition.ChequeGuid = null;
            }

            this.repoOrderPositions.SavePositions(orderPositions);
        }
    }
}
