namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;

    using NLog;

    /// <summary>
    /// Отмена пречека (chmode 12): позиции пречека снова не отмечены, заказ возвращается из состояния пречека.
    /// </summary>
    public sealed class CancelBillChModeTransaction : TransactionBase
    {
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;

        public CancelBillChModeTransaction(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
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
            var positions = this.repoOrderPositions.GetByPrechequeGuid(this.Param.Cheque.ChequeData.ChequeGuid);
            foreach (var position in positions)
            {
                position.IsPrechequeChecked = false;
                position.PrechequeGuid = null;
            }

            this.repoOrderPositions.SavePositions(positions);

            lock (VelmeRixCommon.OrderStateLockAnchor)
            {
                var order = this.repoOrders.GetByGuid(this.Param.Cheque.ChequeData.OrderGuid);
                if (order != null && (order.State == ChequeStateEnum.PrechequeInProgress || order.State == ChequeStateEnum.PrechequeComplete))
                {
                    this.Logger.Debug($"Bill [{this.Param.Cheque.ChequeData.ChequeGuid}] cancelled, order [{order.Guid}] state [{order.State}] -> [{ChequeStateEnum.Draft}]");
                    order.State = ChequeStateEnum.Draft;
                    this.repoOrders.Save(order);
                }
            }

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
