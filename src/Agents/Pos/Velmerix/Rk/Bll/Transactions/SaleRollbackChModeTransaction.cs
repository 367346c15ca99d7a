/*
 * Handles a sale rollback by loading the locally stored order for the cheque and calling
 * ChequeCheckAllPositions with false for its order GUID. It then returns Result 0 with no print
 * document and no order change. No workflow operation is sent, although the base holds the
 * workflow and executor.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using System;

    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using NLog;

    /// <summary>
    /// Settings are passed to the base as null, so nothing in this class may read Settings.
    /// </summary>
    public sealed class SaleRollbackChModeTransaction : TransactionBase
    {
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        /// <summary>
        /// This is a second logger next to the base Logger. Both come from GetCurrentClassLogger
        /// for this class.
        /// </summary>
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public SaleRollbackChModeTransaction(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            TransactionsExParam param)
            : base(
                posOperationFactory,
                posOperationExecutor,
                posMetricSender,
                rk7ClassificatorsDataProvider: null,
                rk7Client: null,
                rk7Credentials: null,
                settings: null,
                param: param,
                logger: LogManager.GetCurrentClassLogger())
        {
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
        }

        protected override TransactionsExResp Execute()
        {
            // A missing local record throws NullReferenceException. The ITransaction entry point
            // in TransactionBase logs it and rethrows, so the caller gets the exception instead of
            // a response.
            var order = this.repoOrders.GetByGuid(this.Param.Cheque.ChequeData.OrderGuid);
            if (order == null)
            {
                throw new NullReferenceException($"Order guid [{this.Param.Cheque.ChequeData.OrderGuid}] not found in local DB");
            }

            // The state is only logged and does not change what follows.
            this.logger.Debug($"Order state [{order.State}]");

            this.repoOrderPositions.ChequeCheckAllPositions(this.Param.Cheque.ChequeData.OrderGuid, false);

            return new TransactionsExResp
            {
                Result = 0,
                SolvonorException = null,
                TRResponse = new TRResponse
                {
                    PrintDocument = null,
                    ModifyOrder = null,
                },
            };
        }
    }
}
