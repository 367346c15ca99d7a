/*
 * Runs the anonymous marketing-action flow for a card presented while an order is being edited.
 * The order guid is bound to the customer record, and a local order record is ensured, created as
 * a draft if missing. The request is rejected once a precheque is closed. The loyalty side then
 * receives a reset of the order followed by UpdateOrder with the cheque's product limits. A
 * positive loyalty discount replaces any pending push-discount task for the order. The reply is an
 * override-card response carrying an identity code and commands that clear earlier interface
 * discounts and payments.
 */
#region Usings

using System;
using System.Linq;

using NLog;

using Agents.Pos.Core.Metrics;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;
using Agents.Pos.Velmerix.Rk.Dto.FarCards.Coupons;

using Module.Rk7XmlInterface.Client.Dto;
using Agents.Pos.Core.Operations;
using Agents.Pos.Common.DataProvider;
#endregion

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    public class OrderEditingChModeCardOperationSingleFrAnonymousMA : CardOperationBase
    {
        #region Private Fields

        private readonly ICustomerInfoRepository repoCustomers;

        private readonly IOrderInfoRepository repoOrders;

        /// <summary>
        /// Holds at most one discount-push task per order guid from this flow, because Execute
        /// removes existing ones before saving a new one.
        /// </summary>
        private readonly IPushDiscountTaskInfoRepository repoPushDiscountTasks;

        private readonly OrderConverter orderConverter;

        private readonly ProductLimitsFactory productLimitsFactory;

        /// <summary>
        /// Supplies the order's current state, used only to decide whether the reset should also
        /// clear the precheque time.
        /// </summary>
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;

        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        #endregion

        #region Public Constructors and Destructors

        public OrderEditingChModeCardOperationSingleFrAnonymousMA(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            RkAppSettings settings,
            GetCardInfoExParam param,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider)
            : base(posOperationFactory, posOperationExecutor, posMetricSender, null, null, settings, param)
        {
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoPushDiscountTasks = repoPushDiscountTasks;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
            this.rk7OrderDataProvider = rk7OrderDataProvider;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The reset must precede UpdateOrder so the loyalty side recalculates the order from a
        /// clean state rather than on top of an earlier check-in.
        /// </summary>
        protected override GetCardInfoExResp Execute()
        {
            logger.Debug("Begin execution");

            try
            {
                // ITEM-3 Сохраняем гуид заказа для карты лояльности
                var customerInfo = this.repoCustomers.GetByCardNumber(this.Param.Card);
                if (customerInfo != null)
                {
                    // Unlike the external-payments operation, the order guid is overwritten on
                    // every call, moving the customer to the current order.
                    customerInfo.OrderGuid = Param.Cheque.ChequeData.OrderGuid;
                    this.repoCustomers.Save(customerInfo);
                }

                // An existing record is reused with its stored state; a missing one is created
                // from the cheque as a draft. It is saved before the state check, so it is
                // persisted even if the check throws.
                var order = this.repoOrders.GetByGuid(Param.Cheque.ChequeData.OrderGuid) ?? Param.Cheque.ToOrderInfo(ChequeStateEnum.Draft);
                this.repoOrders.Save(order);
                // Relies on the enum's ordering: PreChequeClosed and every state declared after it
                // block the anonymous check.
                if (order.State >= ChequeStateEnum.PreChequeClosed)
                {
                    throw new InvalidOperationException("Отмените пречек для проверки анонимных акций");
                }

                var cheque = Param.Cheque;
                var orderRq = orderConverter.ToOrder(cheque);
                var productLimits = this.productLimitsFactory.GetProductLimits(cheque.ChequeData.Lines);
                
                CheckinResult res;

                // Blocks on the provider's result, so this call is synchronous despite its Async
                // name.
                var rk7Order = this.rk7OrderDataProvider.GetFilteredDataAsync(Param.Cheque.ChequeData.OrderGuid).Result;

                // new Guid throws FormatException if the cheque's order guid is not a valid GUID
                // string. The reset clears the precheque time only when the current order has no
                // precheque, and its own result is discarded.
                this.PosOperationExecutor.Do(
                    Common.OperationsHelper.WithTerminalInfo(
                        Agents.Pos.Core.Operations.OperationsHelper.WithMetrics(
                            Agents.Pos.Core.Operations.OperationsHelper.WithLogging(
                                Common.OperationsHelper.WithGlobalRequestId<ResetArgs, object>(
                                    this.PosOperationFactory.Reset,
                                    this.GlobalRequestId),
                                true),
                            this.PosMetricSender),
                        Param?.Cheque?.StationCode), 
                    new ResetArgs()
                    {
                        OrderId = new Guid(Param.Cheque.ChequeData.OrderGuid),
                        ResetPrechequeTime = !rk7Order.HasPrecheque()
                    });

                // The third OrderAndLimits argument is true here, unlike the order-calculation
                // operation, which passes false to the same call.
                res = this.PosOperationExecutor.Do(
                    Common.OperationsHelper.WithTerminalInfo(
                        Agents.Pos.Core.Operations.OperationsHelper.WithMetrics<OrderAndLimits, CheckinResult>(
                            Agents.Pos.Core.Operations.OperationsHelper.WithLogging<OrderAndLimits, CheckinResult>(
                                Common.OperationsHelper.WithGlobalRequestId<OrderAndLimits, CheckinResult>(
                                    this.PosOperationFactory.UpdateOrder,
                                    this.GlobalRequestId),
                                true),
                            this.PosMetricSender),
                        Param?.Cheque?.StationCode),
                    new OrderAndLimits(orderRq, productLimits.ToArray(), true));

                var loyaltyDiscountAmountSum = res.GetLoyaltyDiscountAmountSum();
                // Example: a sum of 150 removes any earlier tasks for this order and saves one
                // task for 150. A zero or negative sum leaves existing tasks untouched.
                if (loyaltyDiscountAmountSum > 0)
                {
                    // мы возможно будем запрашивать второй раз скидку по орднгу
                    this.repoPushDiscountTasks.RemoveByOrderGuid(Param.Cheque.ChequeData.OrderGuid);
                    this.repoPushDiscountTasks.Save(new PushDiscountTaskInfo
                    {
                        OrderGuid = Param.Cheque.ChequeData.OrderGuid,
                        DiscountAmount = loyaltyDiscountAmountSum
                    });
                }

                var result = new GetCardInfoExResp
                {
                    Result = 0,
                    CardInfo = res.ToCardInfoAnonymousMA(this.Settings),
                };

                // The override code is the user's hash when the result carries user data, and
                // otherwise the card number presented by the cashier.
                result.CouponContent.OverrideInfo = new IdentItem
                {
                    Code = res.UserData?.Hash.ToString() ?? Param.Card.ToString()
                };

                // команда на обнуление ранее сделанных заказов по ордерГуид и нулевая скидка
                result.CouponContent.ModifyOrder = new ModifyOrder
                {
                    ClearMCRPayments = 1,
                    DeleteInterfaceDiscount = 1,
                    DeleteInterfacePayments = 1
                };

                // Set last, after CouponContent is filled in; the other card operations use 0
                // (plain card info) and 4 (open web).
                result.OutKind = 3; // overrideCard
                return result;
            }
            catch (Exception e)
            {
                this.logger.Error(e);
                throw;
            }
            finally
            {
                logger.Debug("End execution");
            }
        }

        #endregion
    }
}
