/*
 * Chooses which return-cheque transaction handles a TransactionsExParam. It holds the workflow,
 * executor, metrics sender, repositories and configuration that the chosen transaction may need.
 * GetInstance reads the app settings and organization settings once per call and passes them, or
 * the whole configuration, to the new instance.
 */
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Core.Settings;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Extensions.FarCards;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    public class ReturnChModeTransactionFactory
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly IVelmerixWorkflow posOperationFactory;
        private readonly IOperationExecutor posOperationExecutor;
        private readonly MetricSender posMetricSender;
        private readonly IOrderInfoRepository repoOrders;
        private readonly IOrderPositionInfoRepository repoOrderPositions;
        private readonly IPaymentInfoRepository repoPayments;
        /// <summary>
        /// Passed whole to the external check-in transaction, which reads organization settings
        /// itself. The other transactions get only AppSettings.
        /// </summary>
        private readonly IConfiguration configuration;

        public ReturnChModeTransactionFactory(IVelmerixWorkflow posOperationFactory, IOperationExecutor posOperationExecutor, MetricSender posMetricSender,
            IOrderInfoRepository repoOrders, IOrderPositionInfoRepository repoOrderPositions, IPaymentInfoRepository repoPayments, IConfiguration configuration)
        {
            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;
            this.repoOrders = repoOrders;
            this.repoOrderPositions = repoOrderPositions;
            this.repoPayments = repoPayments;
            this.configuration = configuration;
        }

        /// <summary>
        /// Selection order is as follows. With MultiFr set and a prepay dish on the cheque,
        /// TransactionPrepayDish is used. Otherwise a cheque with an external check-in payment gets
        /// ReturnChModeTransactionExternalCheckin. Otherwise the MultiFr flag picks the multi or
        /// single transaction. The prepay test comes first, so it wins even when an external
        /// check-in is also present.
        /// </summary>
        public ITransaction GetInstance(TransactionsExParam param)
        {
            ITransaction transaction;

            logger.Debug("Execution begin");

            // The finally block only logs the end. Any exception from reading settings or building
            // a transaction still reaches the caller.
            try
            {
                RkAppSettings settings = configuration.AppSettings;
                ActualSettings actualSettings = configuration.GetOrganizationSettings();

                if (actualSettings.MultiFr && param.Cheque.ChequeData.HasPrepayDish(settings))
                {
                    transaction = new TransactionPrepayDish(settings, param);
                }
                else
                {
                    if (ReturnChModeTransactionExternalCheckin.HasExternalCheckin(settings, param.Cheque))
                    {
                        transaction = new ReturnChModeTransactionExternalCheckin(posOperationFactory, posOperationExecutor, posMetricSender,
                            configuration,
                            param);
                    }
                    else
                    {
                        // Only the multi variant receives the position and payment repositories.
                        transaction = !actualSettings.MultiFr ? new ReturnChModeTransactionSingleFr(posOperationFactory, posOperationExecutor, posMetricSender, repoOrders, settings, param) as ITransaction :
                            new ReturnChModeTransactionMultiFr(posOperationFactory, posOperationExecutor, posMetricSender, repoOrders, repoOrderPositions, repoPayments, settings, param);
                    }
                }
            }
            finally
            {
                logger.Debug("Execution end");
            }

            return transaction;
        }
    }
}
