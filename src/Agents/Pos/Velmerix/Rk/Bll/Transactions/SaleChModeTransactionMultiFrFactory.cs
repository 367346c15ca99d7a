/*
 * Picks which sale transaction to build for paying an Rk7 order, and injects the shared services
 * into it. The constructor stores the dependencies once. GetInstance runs per order: it checks
 * whether the order carries Solvonor payments or discounts, as defined by the settings. If it
 * does, the result is a WithPays transaction; otherwise it is an Anonymous one. Both get the same
 * services plus the call's param and order.
 */
using System.Collections.Generic;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Extensions;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.RKeeper;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

using Dawn;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions {
    /// <summary>
    /// Фабрика транзакции "Оплата заказа" в режиме автономного кассира на несколько фр.
    /// </summary>
    public class SaleChModeTransactionMultiFrFactory {

        /// <summary>
        /// Used only to bracket each GetInstance call with begin and end debug messages.
        /// </summary>
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly IVelmerixWorkflow posOperationFactory;
        private readonly IOperationExecutor posOperationExecutor;
        private readonly MetricSender posMetricSender;

        private readonly IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider;
        private readonly IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider;

        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPaymentInfoRepository repoPayments;

        private readonly RkAppSettings settings;

        private readonly OrderLinesConverter orderLinesConverter;


        /// <summary>
        /// The constructor does no checks of its own. Only settings is read by this class; every
        /// other dependency is passed unchanged to whichever transaction GetInstance builds.
        /// </summary>
        public SaleChModeTransactionMultiFrFactory(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,

            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,

            RkAppSettings settings,

            OrderLinesConverter orderLinesConverter) {

            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.rk7ClassificatorsDataProvider = rk7ClassificatorsDataProvider;
            this.rk7OrderListDataProvider = rk7OrderListDataProvider;
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
            this.settings = settings;
            this.orderLinesConverter = orderLinesConverter;

        }

        /// <summary>
        /// Builds a fresh transaction on each call; the factory keeps nothing from one order to the
        /// next. For example, an order with a Solvonor discount but no Solvonor payment still
        /// yields the WithPays transaction.
        /// </summary>
        public ITransaction GetInstance(TransactionsExParam param, Rk7Order rk7Order) {
            logger.Debug("Execution begin");
            try {
                // The || short-circuits, so the discount check runs only when no Solvonor payment
                // is found.
                if (rk7Order.HasSolvonorPayments(settings) || rk7Order.HasSolvonorDiscounts(settings)) {
                    return new SaleChModeTransactionMultiFrWithPays(posOperationFactory, posOperationExecutor, posMetricSender,
                        rk7ClassificatorsDataProvider, rk7OrderListDataProvider, repoOrders, repoOrderPositions, repoPayments,
                        settings, param, rk7Order, orderLinesConverter);
                }

                // Reached when neither check matched. Note that this constructor takes rk7Order
                // before param, the reverse of the WithPays call above.
                return new SaleChModeTransactionMultiFrAnonymous(posOperationFactory, posOperationExecutor, posMetricSender,
                    rk7ClassificatorsDataProvider, rk7OrderListDataProvider, repoOrders, repoOrderPositions, repoPayments,
                    settings, rk7Order, param, orderLinesConverter);
            } finally {
                // Runs in finally, so the end message is logged even when a check or a constructor
                // throws.
                logger.Debug("Execution end");
            }
        }

    }
}
