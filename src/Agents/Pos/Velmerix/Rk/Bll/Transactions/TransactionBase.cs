/*
 * Serves as the shared base for till transactions. It holds the workflow, executor, metrics
 * sender, RK7 data access, settings and request parameters given at construction. It also wraps
 * each subclass's Execute with begin and end debug lines and error logging. Callers reach Execute
 * only through the ITransaction interface. A global request id can be attached first with
 * SetGlobalRequestId, and subclasses read it from GlobalRequestId when wrapping operations. Only
 * the logger is checked for null, so any other dependency may be null, as subclasses pass null for
 * ones they don't use.
 */
namespace Agents.Pos.Velmerix.Rk.Bll.Transactions
{
    using System;

    using Agents.Pos.Core.Metrics;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Velmerix.Bll.Workflows;
    using Agents.Pos.Velmerix.Rk.Bll.Common;
    using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
    using Agents.Pos.Velmerix.Rk.Bll.Settings;
    using Agents.Pos.Velmerix.Rk.Dto.EndPoint;

    using Module.Rk7XmlInterface.Client;

    using NLog;

    using Agents.Pos.Common.DataProvider;

    using Module.Rk7XmlInterface.Client.Dto;

    using System.Diagnostics.Contracts;

    using ClassificatorsFilter = Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto.ClassificatorsFilter;

    public abstract class TransactionBase : ITransaction, IGlobalRequestable<ITransaction>
    {
        /// <summary>
        /// Subclasses put their logic here. It runs only through the explicit ITransaction.Execute
        /// below, which adds the logging.
        /// </summary>
        protected abstract TransactionsExResp Execute();

        protected ILogger Logger { get; }

        protected IVelmerixWorkflow PosOperationFactory { get; }

        protected IOperationExecutor PosOperationExecutor { get; }

        protected MetricSender PosMetricSender { get; }

        protected IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> Rk7ClassificatorsDataProvider { get; }

        protected Rk7XmlInterfaceClient Rk7Client { get; }

        protected Rk7XmlInterfaceCredentials Rk7Credentials { get; }

        protected RkAppSettings Settings { get; }

        protected TransactionsExParam Param { get; }

        protected TransactionBase(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7ReferenceInfoClassificatorGroups, ClassificatorsFilter> rk7ClassificatorsDataProvider,
            Rk7XmlInterfaceClient rk7Client,
            Rk7XmlInterfaceCredentials rk7Credentials,
            RkAppSettings settings,
            TransactionsExParam param,
            ILogger logger)
        {
            this.PosOperationFactory = posOperationFactory;
            this.PosOperationExecutor = posOperationExecutor;
            this.PosMetricSender = posMetricSender;
            this.Rk7ClassificatorsDataProvider = rk7ClassificatorsDataProvider;
            this.Rk7Client = rk7Client;
            this.Rk7Credentials = rk7Credentials;
            this.Settings = settings;
            this.Param = param;
            this.Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        /// <summary>
        /// This is an explicit interface implementation, so a caller must hold the object as
        /// ITransaction to start a transaction.
        /// </summary>
        TransactionsExResp ITransaction.Execute()
        {
            // The runtime type name is logged, so each subclass appears under its own name in the
            // begin and end lines.
            var dtoName = this.GetType().Name;

            this.Logger.Debug("Execution begin: " + dtoName);

            try
            {
                var response = this.Execute();

                return response;
            }
            catch (Exception ex)
            {
                this.Logger.Error(ex);

                // A bare throw rethrows the exception with its original stack trace after it is
                // logged. The finally block still writes the end line.
                throw;
            }
            finally
            {
                this.Logger.Debug("Execution end: " + dtoName);
            }
        }

        /// <summary>
        /// Lets subclasses attach the cash station to an operation through the WithTerminalInfo
        /// extension. The wrapped operation is returned and the original is left to the caller.
        /// </summary>
        protected IPosOperation<TReq, TResp> WithTerminalInfo<TReq, TResp>(IPosOperation<TReq, TResp> operation, string cashStation)
        {
            return operation.WithTerminalInfo(cashStation);
        }

        /// <summary>
        /// Returns this so the call can be chained right after the factory builds the transaction.
        /// </summary>
        public ITransaction SetGlobalRequestId(Guid globalRequestId)
        {
            this.GlobalRequestId = globalRequestId;
            return this;
        }

        /// <summary>
        /// Stays null until SetGlobalRequestId is called. Subclasses pass the value as it is to
        /// WithGlobalRequestId.
        /// </summary>
        public Guid? GlobalRequestId { get; private set; }
    }
}
