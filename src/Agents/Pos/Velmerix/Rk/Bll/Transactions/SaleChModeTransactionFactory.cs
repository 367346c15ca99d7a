/*
 * Chooses the transaction object that handles an order-payment request. GetInstance tests
 * conditions in a fixed order. A multi-register organization whose cheque has a prepay dish gets
 * TransactionPrepayDish. If Solvonor PassAllBillsXmlData is off or the order has an external
 * check-in, SaleChModeTransactionExternalCheckin is used. A single-register organization gets
 * SaleChModeTransactionSingleFr. Everything else goes to a SaleChModeTransactionMultiFrFactory
 * created once in the constructor. The order is loaded lazily, so requests that take the prepay
 * branch never fetch it.
 */
using System;
using System.Collections.Generic;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    /// <summary>
    /// Фабрика для генерации транзакции операции "Оплата заказа"
    /// </summary>
    public class SaleChModeTransactionFactory
    {
        /// <summary>
        /// rk7OrderListDataProvider, repoOrderPositions, repoPayments and orderLinesConverter are
        /// used only to build the multi-register factory and are not kept in fields.
        /// </summary>
        public SaleChModeTransactionFactory(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            IConfiguration configuration,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            OrderLinesConverter orderLinesConverter
            )
        {
            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.rk7ClassificatorsDataProvider = rk7ClassificatorsDataProvider;
            this.rk7OrderDataProvider = rk7OrderDataProvider;
            this.repoOrders = repoOrders;
            this.configuration = configuration;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;

            // This factory receives the AppSettings value read at construction time, whereas the
            // other branches read configuration.AppSettings again on every GetInstance call.
            this.saleChModeTransactionMultiFrFactory = new SaleChModeTransactionMultiFrFactory(posOperationFactory, posOperationExecutor,
                posMetricSender, rk7ClassificatorsDataProvider, rk7OrderListDataProvider, repoOrders, repoOrderPositions,
                repoPayments, configuration.AppSettings, orderLinesConverter);
        }

        public ITransaction GetInstance(TransactionsExParam param)
        {
            // Paired with the finally block, so that "Execution end" is logged even when a branch
            // throws.
            logger.Debug("Execution begin");

            try
            {
                RkAppSettings settings = configuration.AppSettings;
                // The Lazy wrapper defers the provider call until order.Value is first read and
                // then reuses the result. Because .Result blocks synchronously, a provider failure
                // surfaces as an AggregateException.
                System.Lazy<Rk7Order> order = new System.Lazy<Rk7Order>(() => rk7OrderDataProvider.GetFilteredDataAsync(param.Cheque.ChequeData.OrderGuid).Result);
                var actualOrganizationSettings = configuration.GetOrganizationSettings();

                // This check comes first so that prepay-dish cheques in multi-register
                // organizations never trigger the order lookup.
                if (actualOrganizationSettings.MultiFr && param.Cheque.ChequeData.HasPrepayDish(settings))
                {
                    return new TransactionPrepayDish(settings, param);
                }

                // With || short-circuiting, HasExternalCheckin is skipped when the flag is off.
                // The order is still loaded, though, because the constructor receives order.Value.
                if (!configuration.AppSettings.Solvonor.PassAllBillsXmlData || SaleChModeTransactionExternalCheckin.HasExternalCheckin(settings, order.Value))
                {
                    return new SaleChModeTransactionExternalCheckin(posOperationFactory, posOperationExecutor, posMetricSender, configuration, order.Value, param);
                }

                // Reached only when PassAllBillsXmlData is on and the order has no external
                // check-in. The order is already loaded at this point, but this branch does not
                // pass it on.
                if (!configuration.GetOrganizationSettings().MultiFr)
                {
                    ITransaction transaction = new SaleChModeTransactionSingleFr(posOperationFactory, posOperationExecutor, posMetricSender,
                        rk7ClassificatorsDataProvider, repoOrders, configuration.AppSettings, param, orderConverter, productLimitsFactory);
                    return transaction;
                }

                // What remains is a multi-register organization without a prepay dish, and the
                // loaded order is handed to the multi-register factory.
                return saleChModeTransactionMultiFrFactory.GetInstance(param, order.Value);
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }

        private readonly IVelmerixWorkflow posOperationFactory;
        private readonly IOperationExecutor posOperationExecutor;
        private readonly MetricSender posMetricSender;
        private readonly IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IConfiguration configuration;
        private readonly SaleChModeTransactionMultiFrFactory saleChModeTransactionMultiFrFactory;
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;
        private readonly OrderConverter orderConverter;
        /// <summary>
        /// The logger is named after this class and writes only the begin and end debug entries.
        /// </summary>
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly ProductLimitsFactory productLimitsFactory;
    }
}
