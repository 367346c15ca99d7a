/*
 * Handles a precheque request in which every request goes straight to the pos. Execute loads or
 * creates the stored order and saves it as PrechequeInProgress. It converts the full cheque to a
 * pos order and its lines to product limits. It then sends UpdateOrder followed by Precheque with
 * the same data and saves the order as PrechequeComplete. The print document in the response is
 * built from the Precheque result.
 */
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
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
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
    public sealed class OrderBillChModeTransactionSingleFr : TransactionBase
    {
        private readonly IOrderInfoRepository repoOrders;

        private readonly OrderConverter orderConverter;

        private readonly ProductLimitsFactory productLimitsFactory;

        public OrderBillChModeTransactionSingleFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IOrderInfoRepository repoOrders,
            RkAppSettings settings,
            TransactionsExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, rk7ClassificatorsDataProvider, null, null, settings, param, LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
        }

        protected override TransactionsExResp Execute()
        {
            var resp = new TransactionsExResp();

            var order = repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid);

            // A new order records only the guids, number, state and the cheque serialized as UTF-8
            // XML; no cashier, guest count or table is stored.
            if (order == null)
            {
                order = new OrderInfo
                {
                    CheckGuid = Param.Cheque.ChequeData.ChequeGuid,
                    Guid = Param.Cheque.ChequeData.OrderGuid,
                    Number = Param.Cheque.ChequeData.OrderNumber,
                    OrderXml = XmlSerializerHelper.Current.SerializeToXml(Param.Cheque, Encoding.UTF8),
                    State = ChequeStateEnum.PrechequeInProgress,
                };
            }
            else
            {
                // An order already stored is reset to in progress, so a repeated precheque runs
                // the full path again.
                order.State = ChequeStateEnum.PrechequeInProgress;
            }

            // Saved before the pos calls, so if either call throws, the stored state stays
            // PrechequeInProgress.
            repoOrders.Save(order);

            var cheque = Param.Cheque;
            // Unlike the Multi transaction, the pos order and limits are built from this cheque
            // alone rather than from stored positions.
            var posOrder = orderConverter.ToOrder(cheque);
            var posLimits = productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);

            // UpdateOrder's CheckinResult is discarded. Each call gets its own array built from
            // the same limits list.
            PosOperationExecutor
                .Do<OrderAndLimits, CheckinResult>(PosOperationFactory
                    .UpdateOrder
                    .WithGlobalRequestId(GlobalRequestId)
                    .WithLogging()
                    .WithMetrics(PosMetricSender)
                    .WithTerminalInfo(Param?.Cheque?.StationCode),
                    new OrderAndLimits(posOrder, posLimits.ToArray()));

            var operationOutput = PosOperationExecutor
                .Do<OrderAndLimits, CheckinResult>(PosOperationFactory
                    .Precheque
                    .WithGlobalRequestId(GlobalRequestId)
                    .WithLogging()
                    .WithMetrics(PosMetricSender)
                    .WithTerminalInfo(Param?.Cheque?.StationCode),
                    new OrderAndLimits(posOrder, posLimits.ToArray()));

            // Completion is recorded only after both pos calls return.
            order.State = ChequeStateEnum.PrechequeComplete;

            repoOrders.Save(order);

            // The response always uses the Precheque output here, since this path never skips the
            // pos calls.
            resp.TRResponse.PrintDocument = TRResponseFactory.GetPrintDocument(operationOutput, Settings.Print);
            resp.Result = 0;
            resp.TRResponse.ModifyOrder = null;

            return resp;
        }
    }
}
