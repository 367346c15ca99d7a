/*
 * Chooses the transaction for a till request from the cheque's ChMode value. The constructor
 * builds three sub-factories (bill, sale and return) once from the shared dependencies and
 * converters. Modes 1, 3 and 6 are delegated to these sub-factories. Modes 2, 4 and 12 get a
 * transaction constructed directly, and the remaining listed modes throw NotSupportedException.
 * Each call returns a new object carrying that request's parameters. The factory's own fields are
 * set only in the constructor.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using System;

    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Converters;
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Extensions.Pos;
    using Agents.Pos.Velmerix.Rk.Bll.Repositories;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    using NLog;

    using global::Pos.Api.v2.Contracts;

    using Agents.Pos.Common.DataProvider;

    using Module.Rk7XmlInterface.Client.Dto;

    using Common;

    using System.Collections.Generic;

    public class TransactionFactory
    {
        private readonly IVelmerixWorkflow posOperationFactory;
        private readonly IOperationExecutor posOperationExecutor;
        private readonly MetricSender posMetricSender;
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPaymentInfoRepository repoPayments;
        private readonly IConfiguration configuration;
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly OrderBillChModeTransactionFactory orderBillTransactionFactory;
        private readonly SaleChModeTransactionFactory saleTransactionFactory;
        private readonly ReturnChModeTransactionFactory returnTransactionFactory;

        /// <summary>
        /// Data providers and converters are not stored. They are only handed to the sub-factories,
        /// for example rk7OrderDataProvider reaches the sale factory alone and
        /// orderPositionBindingsDataProvider reaches the bill factory alone.
        /// </summary>
        public TransactionFactory(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string> orderPositionBindingsDataProvider,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            IConfiguration configuration,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            OrderLinesConverter orderLinesConverter)
        {
            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
            this.configuration = configuration;

            // The bill factory gets the position bindings provider and both converters, but no
            // payment repository.
            this.orderBillTransactionFactory = new OrderBillChModeTransactionFactory(
                posOperationFactory: this.posOperationFactory,
                posOperationExecutor: this.posOperationExecutor,
                posMetricSender: posMetricSender,
                orderPositionBindingsDataProvider: orderPositionBindingsDataProvider,
                rk7ClassificatorsDataProvider: rk7ClassificatorsDataProvider,
                rk7OrderListDataProvider: rk7OrderListDataProvider,
                repoOrders: repoOrders,
                repoOrderPositions: repoOrderPositions,
                configuration: configuration,
                productLimitsFactory: productLimitsFactory,
                orderConverter: orderConverter,
                orderLinesConveter: orderLinesConverter);

            // The sale factory alone receives rk7OrderDataProvider. Like the return factory, it
            // also gets the payment repository.
            this.saleTransactionFactory = new SaleChModeTransactionFactory(
                posOperationFactory: this.posOperationFactory,
                posOperationExecutor: this.posOperationExecutor,
                posMetricSender: posMetricSender,
                rk7OrderDataProvider: rk7OrderDataProvider,
                rk7ClassificatorsDataProvider: rk7ClassificatorsDataProvider,
                rk7OrderListDataProvider: rk7OrderListDataProvider,
                repoOrders: repoOrders,
                repoOrderPositions: repoOrderPositions,
                repoPayments: repoPayments,
                configuration: configuration,
                orderConverter: orderConverter,
                productLimitsFactory: productLimitsFactory,
                orderLinesConverter: orderLinesConverter);

            // The return factory gets only the workflow pieces, repositories and configuration,
            // with no RK7 data providers or converters.
            this.returnTransactionFactory = new ReturnChModeTransactionFactory(
                posOperationFactory: this.posOperationFactory,
                posOperationExecutor: this.posOperationExecutor,
                posMetricSender: this.posMetricSender,
                repoOrders: this.repoOrders,
                repoOrderPositions: this.repoOrderPositions,
                repoPayments: this.repoPayments,
                configuration: this.configuration);
        }

        /// <summary>
        /// Reading param.Cheque.ChMode needs param and Cheque to be set. If either is null,
        /// NullReferenceException is thrown before any case is chosen, and the finally block still
        /// logs the end line.
        /// </summary>
        public ITransaction GetInstance(TransactionsExParam param)
        {
            this.logger.Debug("Execution begin");

            try
            {
                // Modes 0, 5, 7, 8, 9, 10, 11, 13, 14 and 15 are recognised but rejected with a
                // named NotSupportedException. Values outside 0 to 15 reach the default, so ChMode
                // 16 gives ArgumentException "Unknown ChMode [16]".
                switch (param.Cheque.ChMode)
                {
                    case 0:
                        throw new NotSupportedException("ChModeNotCheck");
                    case 1:
                        return this.saleTransactionFactory.GetInstance(param);
                    // Sale rollback is built here directly, with the order and order-position
                    // repositories as its only repositories.
                    case 2:
                        return new SaleRollbackChModeTransaction(
                            this.posOperationFactory,
                            this.posOperationExecutor,
                            this.posMetricSender,
                            this.repoOrders,
                            this.repoOrderPositions,
                            param);
                    case 3:
                        return this.returnTransactionFactory.GetInstance(param);
                    // Return rollback receives nothing but the request parameters.
                    case 4:
                        return new ReturnRollbackChModeTransaction(
                            param);
                    case 5:
                        throw new NotSupportedException("ChModeOrderEditing");
                    case 6:
                        return this.orderBillTransactionFactory.GetInstance(param);
                    case 7:
                        throw new NotSupportedException("ChModeOrderCalc");
                    case 8:
                        throw new NotSupportedException("ChModePrintCardInfo");
                    case 9:
                        throw new NotSupportedException("ChModeInitEntranceCardInfo");
                    case 10:
                        throw new NotSupportedException("ChModeAfterTransaction");
                    case 11:
                        throw new NotSupportedException("ChModeServPrint");
                    // Bill cancellation is the only branch that uses the customer repository, and
                    // it gets all four repositories.
                    case 12:
                        return new CancelBillChModeTransaction(
                            this.posOperationFactory,
                            this.posOperationExecutor,
                            this.posMetricSender,
                            this.repoCustomers,
                            this.repoOrders,
                            this.repoOrderPositions,
                            this.repoPayments,
                            param);
                    case 13:
                        throw new NotSupportedException("ChModeBeforeReceipt");
                    case 14:
                        throw new NotSupportedException("ChModeAfterSaleReceipt");
                    case 15:
                        throw new NotSupportedException("ChModeAfterReturnReceipt");
                    default:
                        throw new ArgumentException($"Unknown ChMode [{param.Cheque?.ChMode}]");
                }
            }
            finally
            {
                // This line runs whether a transaction is returned or an exception is thrown, so
                // each call gets an end line.
                this.logger.Debug("Execution end");
            }
        }
    }
}
