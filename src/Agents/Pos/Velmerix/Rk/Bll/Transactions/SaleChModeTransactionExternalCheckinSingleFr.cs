/*
 * Handles order payment for a single fiscal register. It either hands the request to the inherited
 * SaleChModeTransactionSingleFr flow or closes the order directly and answers with only a print
 * document. Execute reads the order GUID from the cheque and asks the POS, through the operation
 * executor, whether a user is bound to that order. The direct close is sent under the same global
 * request id and station code as that query. The constructor only forwards its dependencies to the
 * base class, together with this class's logger.
 */
using System;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;

using static Agents.Pos.Velmerix.Rk.Bll.Common.OperationsHelper; 

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    #pragma warning disable 612, 618
    [Obsolete("Use SaleChModeTransactionExternalCheckin. Need delete after successful use")]
    public sealed class SaleChModeTransactionExternalCheckinSingleFr : SaleChModeTransactionSingleFr
    {
        /// <summary>
        /// GetCurrentClassLogger is called from this class's constructor arguments, so log entries
        /// are named after this class rather than the base.
        /// </summary>
        public SaleChModeTransactionExternalCheckinSingleFr(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IOrderInfoRepository repoOrders,
            RkAppSettings settings,
            TransactionsExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory) 
            : base(
                posOperationFactory, 
                posOperationExecutor, 
                posMetricSender,
                rk7ClassificatorsDataProvider, 
                repoOrders, 
                settings, 
                param,
                orderConverter,
                productLimitsFactory,
                LogManager.GetCurrentClassLogger())
        {
        }

        protected override TransactionsExResp Execute()
        {
            // When HasAnySolvonorPays is true, the base flow runs unchanged, before the order GUID
            // is even parsed.
            if (HasAnySolvonorPays(Param.Cheque.ChequeData))
                return base.Execute();
            
            // Guid.Parse throws on a null or malformed OrderGuid, and nothing here catches that,
            // so such a cheque fails the whole transaction.
            var id = Guid.Parse(Param.Cheque.ChequeData.OrderGuid);
            // A non-null result means a user is bound to the order, and the normal base flow
            // handles it.
            if (PosOperationExecutor.Do(PosOperationFactory.GetUserBindedToOrder.WithGlobalRequestId(GlobalRequestId).WithTerminalInfo(Param.Cheque.StationCode), id) != null)
                return base.Execute();
            
            // The close result is not inspected; the response below is built regardless of what
            // the executor returned.
            PosOperationExecutor.Do(PosOperationFactory.SimpleCloseOrder.WithGlobalRequestId(GlobalRequestId).WithTerminalInfo(Param.Cheque.StationCode), id);
            // The nested initializer sets properties on the TRResponse object the response already
            // holds instead of assigning a new one. ModifyOrder stays null, so only the configured
            // print document code is returned.
            return new TransactionsExResp {
                TRResponse = {
                        ModifyOrder = null,
                        PrintDocument = new PrintDocument
                        {
                            Code = Settings.Print.PrintDocument.Code
                        }
                    }
                };
        }
    }
    #pragma warning restore 612, 618
}
