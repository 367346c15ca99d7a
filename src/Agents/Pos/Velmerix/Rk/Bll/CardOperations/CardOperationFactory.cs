/*
 * Picks the card operation that will answer one GetCardInfoEx request, without running it. Params
 * flagged as a special command or card are matched against two fixed card codes, and any other
 * special card falls back to DefaultCmdCardOperation. All other params are routed by the cheque's
 * ChMode. NotCheck with an order GUID, PrintAndAccount and OrderEdit go to a shared order-editing
 * sub-factory, and AfterTransaction goes to its own sub-factory. The constructor builds both
 * sub-factories once from the same dependency instances, so every operation handed out by one
 * factory shares the same repositories, executor and metric sender.
 */
using System;
using Agents.DomainSpecificTypes;
using NLog;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.CardOperations
{
    /// <summary>
    /// Фабрика для создания обработчика операции GetCardInfoEx
    /// </summary>
    public class CardOperationFactory
    {
        /// <summary>
        /// These codes are compared with param.Card only after the param has been flagged as
        /// special. The match is exact, so a special card equal to neither value is handled by
        /// DefaultCmdCardOperation.
        /// </summary>
        private const long CommandUpdateOrderCardCode = -111111111111111119L;
        private const long CommandGetCardUserAuthCardCode = -111111111111111118L;

        private readonly IVelmerixWorkflow posOperationFactory;
        private readonly IOperationExecutor posOperationExecutor;
        private readonly MetricSender posMetricSender;
        private readonly ICustomerInfoRepository repoCustomers;
        private readonly IOrderInfoRepository repoOrders;
        private readonly ICheckInInfoRepository repoCheckIns;
        private readonly IConfiguration configuration;
        /// <summary>
        /// Both sub-factories are created once in the constructor and reused by every GetInstance
        /// call, so neither is ever null after construction.
        /// </summary>
        private readonly AfterTransactionChModeCardOperationFactory afterTransactionFactory;
        private readonly IOrderEditingChModeCardOperationFactory orderEditingFactory;
        private readonly OrderConverter orderConverter;
        private readonly ProductLimitsFactory productLimitsFactory;
        private readonly IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider;


        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// repoPushDiscountTasks is not kept in a field. It is passed only to the order-editing
        /// sub-factory, so the operations this class constructs directly never receive it.
        /// </summary>
        public CardOperationFactory(IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            ICheckInInfoRepository repoCheckIns,
            IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            IConfiguration configuration,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider)
        {
            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.repoCustomers = repoCustomers;
            this.repoOrders = repoOrders;
            this.repoCheckIns = repoCheckIns;
            this.configuration = configuration;
            this.orderConverter = orderConverter;
            this.productLimitsFactory = productLimitsFactory;
            this.rk7OrderDataProvider = rk7OrderDataProvider;

            this.afterTransactionFactory = new AfterTransactionChModeCardOperationFactory(repoCustomers);

            this.orderEditingFactory = new OrderEditingChModeCardOperationFactory(
                this.posOperationFactory,
                this.posOperationExecutor,
                this.posMetricSender,
                this.repoCustomers,
                this.repoOrders,
                repoPushDiscountTasks,
                this.configuration,
                this.orderConverter,
                this.productLimitsFactory,
                this.rk7OrderDataProvider);
        }

        /// <summary>
        /// Returns a newly constructed operation on each call and does not execute it. An unknown
        /// ChMode throws out of this method, and the finally block still logs the end.
        /// </summary>
        public ICardOperation GetInstance(GetCardInfoExParam param)
        {
            logger.Debug("Execution begin");

            try
            {
                // The special check runs before the ChMode switch, so for special params the
                // cheque mode is never read and the two command codes always take priority.
                if (param.IsSpecialCommandOrCard())
                {
                    switch (param.Card)
                    {
                        case CommandUpdateOrderCardCode:
                            return new UpdateOrderCardCodeCmdCardOperation(
                                this.posOperationFactory,
                                this.posOperationExecutor,
                                this.posMetricSender,
                                this.repoOrders,
                                this.configuration.AppSettings,
                                param,
                                this.orderConverter,
                                this.productLimitsFactory);

                        case CommandGetCardUserAuthCardCode:
                            return new GetCardUserAuthCardCodeCmdCardOperation(
                                this.posOperationFactory,
                                this.posOperationExecutor,
                                this.posMetricSender,
                                this.repoCustomers,
                                this.repoCheckIns,
                                this.configuration.AppSettings,
                                param,
                                this.productLimitsFactory,
                                this.orderConverter,
                                this.rk7OrderDataProvider);
                    }

                    // Reached for a special param whose card matches neither command constant. The
                    // switch above has no default, so control falls through to here.
                    return new DefaultCmdCardOperation(
                        this.posOperationFactory,
                        this.posOperationExecutor,
                        this.posMetricSender,
                        this.repoCustomers,
                        this.repoCheckIns,
                        this.configuration.AppSettings,
                        param,
                        this.orderConverter,
                        this.productLimitsFactory,
                        this.rk7OrderDataProvider);
                }

                // Param.Cheque is dereferenced here, so non-special params must carry a cheque.
                // ChMode is cast through int into ChequeMode, and any value not listed below
                // reaches the default branch.
                switch ((ChequeMode) (int) param.Cheque.ChMode)
                {
                    case ChequeMode.NotCheck:
                        // A non-blank OrderGuid means the cheque belongs to an existing order, so
                        // it is treated like order editing. For example, OrderGuid null, empty or
                        // "  " builds a NotCheckChModeCardOperation, while any other text is sent
                        // to orderEditingFactory.
                        return string.IsNullOrWhiteSpace(param.Cheque.ChequeData?.OrderGuid) == false
                            ? this.orderEditingFactory.GetInstance(param)
                            : new NotCheckChModeCardOperation(
                                this.posOperationFactory,
                                this.posOperationExecutor,
                                this.posMetricSender,
                                this.repoCustomers,
                                this.configuration,
                                param);

                    // PrintAndAccount and OrderEdit share the order-editing sub-factory, which
                    // decides the concrete operation from the param itself.
                    case ChequeMode.PrintAndAccount:
                        return this.orderEditingFactory.GetInstance(param);

                    // The rollback, return, bill, print, entrance and cancel modes build
                    // operations from the param alone, with no repositories or POS executor.
                    case ChequeMode.SaleRollback:
                        return new SaleRollbackChModeCardOperation(param);

                    case ChequeMode.Return:
                        return new ReturnChModeCardOperation(param);

                    case ChequeMode.ReturnRollback:
                        return new ReturnRollbackChModeCardOperation(param);

                    case ChequeMode.OrderEdit:
                        return this.orderEditingFactory.GetInstance(param);

                    case ChequeMode.OrderBill:
                        return new OrderBillChModeCardOperation(param);

                    // OrierCalc receives the order converter and product limits but no check-in
                    // repository or order data provider.
                    case ChequeMode.OrierCalc:
                        return new OrderCalcChModeCardOperation(
                            this.posOperationFactory,
                            this.posOperationExecutor,
                            this.posMetricSender,
                            this.repoCustomers,
                            this.configuration.AppSettings,
                            param,
                            this.orderConverter,
                            this.productLimitsFactory);

                    case ChequeMode.CarInfo:
                        return new PrintCardInfoChModeCardOperation(param);

                    case ChequeMode.InitEntrance:
                        return new InitEntranceChModeCardInfoOperation(param);

                    // The AfterTransaction sub-factory gets the whole configuration, not only
                    // AppSettings as most operations here do.
                    case ChequeMode.AfterTransaction:
                        return this.afterTransactionFactory.GetInstance(
                            this.configuration,
                            param);

                    case ChequeMode.ServPrint:
                        return new ServPrintChModeCardOperation(param);

                    case ChequeMode.CancelBill:
                        return new CancelBillChModeCardOperation(param);
                    case ChequeMode.BeforeReceiptPrinting:
                        return new BeforeReceiptChModeCardOperation(param);

                    default:
                        // Example: a ChMode of 99 that is not in ChequeMode produces "Unknown
                        // ChMode [99]".
                        throw new ArgumentException(string.Format("Unknown ChMode [{0}]", param.Cheque?.ChMode));
                }
            }
            finally
            {
                logger.Debug("Execution end");
            }
        }
    }
}
