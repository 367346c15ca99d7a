/*
 * Applies a presented loyalty card to an order that is still being calculated and returns the
 * customer's card details. If the card number has no local customer record, it answers at once
 * with a blocked card and makes no remote call. Otherwise the cheque is converted to an order and
 * per-line product limits are built. Both are sent through UpdateOrder, wrapped in the same
 * request-id, logging, metrics and terminal-info chain used elsewhere. The card is then unblocked,
 * named from the local record, and given bonus text from the check-in result. Exceptions are not
 * caught here; they propagate after the end-of-execution log line.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    using System.Linq;

    using NLog;

    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.Converters;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
    using Agents.Pos.Core.Operations;

    /// <summary>
    /// Класс начисления     Режим ЧЕК закрыт; Режим ПРЕЧЕКА открыт
    /// </summary>
    public class OrderCalcChModeCardOperation : CardOperationBase
    {
        #region Fields

        /// <summary>
        /// Used only to find the customer by card number; this operation never writes to it.
        /// </summary>
        private readonly ICustomerInfoRepository repoCustomers;

        /// <summary>
        /// Turns the POS cheque into the order shape that UpdateOrder expects.
        /// </summary>
        private readonly OrderConverter orderConverter;

        /// <summary>
        /// Builds the per-line product limits that travel with the order in OrderAndLimits.
        /// </summary>
        private readonly ProductLimitsFactory productLimitsFactory;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Constructors

        /// <summary>
        /// Unlike the no-open-mode operation, settings arrive ready-made instead of being read from
        /// a configuration object.
        /// </summary>
        public OrderCalcChModeCardOperation(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            RkAppSettings settings,
            GetCardInfoExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, settings, param)
        {
            this.repoCustomers = repoCustomers;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
        }

        #endregion

        #region Public Methods

        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Execution begin");

            try
            {
                // Starts as a blocked card so the early return for an unknown card needs no
                // further setup.
                var result = new GetCardInfoExResp
                                 {
                                     Result = 0,
                                     OutKind = 0,
                                     CardInfo = new CardInfo { CardBlockReason = "Клиент не найден", CardBlocked = 1 },
                                     SolvonorException = null,
                                     CouponContent = null,
                                     CouponList = null
                                 };

                var customerInfo = this.repoCustomers.GetByCardNumber(this.Param.Card);
                // An unknown card returns the blocked default; no order is converted and nothing
                // is sent.
                if (customerInfo == null)
                {
                    return result;
                }

                var cheque = this.Param.Cheque;
                // Param.Cheque and its ChequeData are dereferenced without null checks from here
                // on, so this path requires a cheque.
                var order = this.orderConverter.ToOrder(cheque);
                var productLimits = this.productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);

                // The third OrderAndLimits argument is false here, whereas the anonymous
                // marketing-action flow passes true to the same UpdateOrder call.
                var checkInResult = this.PosOperationExecutor.Do(
                    Common.OperationsHelper.WithTerminalInfo(
                        Agents.Pos.Core.Operations.OperationsHelper.WithMetrics<OrderAndLimits, CheckinResult>(
                            Agents.Pos.Core.Operations.OperationsHelper.WithLogging<OrderAndLimits, CheckinResult>(
                                Common.OperationsHelper.WithGlobalRequestId<OrderAndLimits, CheckinResult>(
                                    this.PosOperationFactory.UpdateOrder,
                                    this.GlobalRequestId),
                                true),
                            this.PosMetricSender),
                        cheque.StationCode),
                    new OrderAndLimits(order, productLimits.ToArray(), false));

                result.CardInfo.CardBlocked = 0;
                result.CardInfo.CardBlockReason = null;
                // The holder name comes from the local record as stored, not from the check-in
                // result.
                result.CardInfo.CardHolder = customerInfo.FullName;
                // Bonus text is taken from the user data returned by UpdateOrder, formatted with
                // the Print settings.
                result.CardInfo.CashTerminalInfo = checkInResult.UserData.GetBonusInfo(this.Settings.Print);

                return result;
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }

        #endregion
    }
}
