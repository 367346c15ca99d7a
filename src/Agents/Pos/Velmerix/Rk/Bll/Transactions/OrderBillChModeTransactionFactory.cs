using System.Collections.Generic;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    /// <summary>
    /// Фабрика транзакции "Печать пречека" (chmode 6): один или несколько фискальных регистраторов.
    /// </summary>
    public class OrderBillChModeTransactionFactory
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly IVelmerixWorkflow posOperationFactory;
        private readonly IOperationExecutor posOperationExecutor;
        private readonly MetricSender posMetricSender;
        private readonly IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string> orderPositionBindingsDataProvider;
        private readonly IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider;
        private readonly IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IConfiguration configuration;
        private readonly ProductLimitsFactory productLimitsFactory;
        private readonly OrderConverter orderConverter;
        private readonly OrderLinesConverter orderLinesConverter;

        public OrderBillChModeTransactionFactory(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<IList<OrderPositionFiscalBindingResult>, string> orderPositionBindingsDataProvider,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            IOrderInfoRepository repoOrders,
            IOrderPositionInfoRepository repoOrderPositions,
            IConfiguration configuration,
            ProductLimitsFactory productLimitsFactory,
            OrderConverter orderConverter,
            OrderLinesConverter orderLinesConveter)
        {
            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.orderPositionBindingsDataProvider = orderPositionBindingsDataProvider;
            this.rk7ClassificatorsDataProvider = rk7ClassificatorsDataProvider;
            this.rk7OrderListDataProvider = rk7OrderListDataProvider;
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.configuration = configuration;
            this.productLimitsFactory = productLimitsFactory;
            this.orderConverter = orderConverter;
            this.orderLinesConverter = orderLinesConveter;
        }

        public ITransaction GetInstance(TransactionsExParam param)
        {
            logger.Debug("Execution begin");

            try
            {
                if (configuration.GetOrganizationSettings().MultiFr)
                {
                    return new OrderBillChModeTransactionMultiFr(posOperationFactory, posOperationExecutor, posMetricSender,
                        orderPositionBindingsDataProvider, rk7ClassificatorsDataProvider, rk7OrderListDataProvider,
                        repoOrders, repoOrderPositions, configuration.AppSettings, param, orderLinesConverter);
                }

                return new OrderBillChModeTransactionSingleFr(posOperationFactory, posOperationExecutor, posMetricSender,
                    rk7ClassificatorsDataProvider, repoOrders, configuration.AppSettings, param, orderConverter, productLimitsFactory);
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
