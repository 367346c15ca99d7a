namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using Agents.Pos.Core;
    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Converters;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
    using Agents.Pos.Velmerix.Rk.Bll.Model;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards;
    using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;

    using NLog;

    using global::Pos.Api.v2.Contracts;

    using System.Linq;

    /// <summary>
    /// Stores the cheque's order locally, sends open orders to the POS workflow through
    /// UpdateOrder, and returns the resulting hash as an override code.
    /// </summary>
    public class UpdateOrderCardCodeCmdCardOperation : CardOperationBase
    {
        private readonly IOrderInfoRepository repoOrders;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public UpdateOrderCardCodeCmdCardOperation(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IOrderInfoRepository repoOrders,
            RkAppSettings settings,
            GetCardInfoExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, settings, param)
        {
            this.repoOrders = repoOrders;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
        }

        protected override GetCardInfoExResp Execute()
        {
            this.logger.Debug("Execution begin");

            try
            {
                // Reads the locally stored order by the cheque's order guid.
                var orderInfo = this.repoOrders.GetByGuid(this.Param.Cheque.ChequeData.OrderGuid);

                //нет заказа
                if (orderInfo == null)
                {
                    // The order is not stored yet, so a Draft order is created from the cheque and
                    // saved. This keeps the state checks below working on a real record.
                    orderInfo = this.Param.Cheque.ToOrderInfo(ChequeStateEnum.Draft);
                    this.repoOrders.Save(orderInfo);
                }

                GetCardInfoExResp result;

                //если заказ не закрыт и не проведен, вычитываем данные из рк
                if (!orderInfo.IsClosed() && !orderInfo.HasPrecheque())
                {
                    // Only an order that is neither closed nor has a precheque is sent to the POS.
                    // Other orders get the empty response in the else branch.
                    var cheque = this.Param.Cheque;
                    var order = this.orderConverter.ToOrder(cheque);
                    // Limits come from the cheque lines and are sent together with the order in
                    // one UpdateOrder call.
                    var limits = this.productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);

                    //регистрируем заказ
                    var checkInResult = this.PosOperationExecutor.Do(
                        this.PosOperationFactory.UpdateOrder
                            .WithGlobalRequestId(this.GlobalRequestId)
                            .WithLogging(true)
                            .WithMetrics(this.PosMetricSender)
                            .WithTerminalInfo(this.Param?.Cheque?.StationCode),
                        new OrderAndLimits(order, limits.ToArray(), false));

                    // OutKind 3 carries an override code built from the hash in the UpdateOrder
                    // result. Only DeleteInterfaceDiscount is 1, and both payment flags stay 0.
                    result = new GetCardInfoExResp
                    {
                        Result = 0,
                        OutKind = 3,
                        CouponContent = new IdentInfo
                        {
                            OverrideInfo = new IdentItem { Code = checkInResult.UserData.Hash.ToString() },
                            ModifyOrder = new ModifyOrder
                            { ClearMCRPayments = 0, DeleteInterfaceDiscount = 1, DeleteInterfacePayments = 0 }
                        },
                        CardInfo = checkInResult.ToCardInfo(this.Settings.FfMode, this.Settings.Print),
                        CouponList = null,
                        SolvonorException = null
                    };
                }
                else
                {
                    // A closed or precheque order is not sent to the POS. The reply is Result 0
                    // with an empty CardInfo and OutKind 0.
                    result = new GetCardInfoExResp
                    {
                        Result = 0,
                        SolvonorException = null,
                        CardInfo = new CardInfo(),
                        CouponContent = null,
                        CouponList = null,
                        OutKind = 0
                    };
                }

                return result;
            }
            catch (System.Exception e)
            {
                // The exception is logged and then rethrown with its stack intact, so the caller
                // still receives it.
                this.logger.Error(e);
                throw;
            }
            finally
            {
                // This runs on both success and failure, so every begin log has a matching end.
                this.logger.Debug("Execution end");
            }
        }
    }
}
