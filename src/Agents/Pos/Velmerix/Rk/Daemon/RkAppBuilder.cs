/*
 * Builds the agent's object graph in a fixed order. It prepares and migrates the SQLite database,
 * creates repositories over one context factory, and creates the r_keeper XML interface data
 * providers and converters. It then sets the static terminal info and builds the facade, the
 * controller and a scheduler of periodic jobs. Build returns all of this in an RkDependencies
 * without starting the scheduler; RkAppDaemon.Start starts it. The facade and the jobs share the
 * same repository, provider and converter instances.
 */
using System;
using System.IO;
using System.Collections.Generic;
using Agents.Pos.Common.DataProvider;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Converters;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.DataProvider.Dto;
using Agents.Pos.Velmerix.Rk.Bll.Common;
using Agents.Pos.Velmerix.Rk.Bll.Jobs;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Helpers;
using Agents.Pos.Velmerix.Rk.Dal;
using Agents.Pos.Velmerix.Rk.Dal.Repositories;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Rk.Daemon.EndPoint;
using Agents.TinyWorker;
using JetBrains.Annotations;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Daemon
{
    public class RkAppBuilder
    {
        /// <summary>
        /// Passed on to both the facade and the notification job; the builder does not use it
        /// directly.
        /// </summary>
        [NotNull] private readonly IVelmerixWorkflow posOperationFactory;
        [NotNull] private readonly IOperationExecutor posOperationExecutor;
        [NotNull] private readonly IConfiguration configuration;
        [NotNull] private readonly MetricSender posMetricSender;
        [NotNull] private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        public RkAppBuilder(
            [NotNull] IVelmerixWorkflow posOperationFactory,
            [NotNull] IOperationExecutor posOperationExecutor,
            [NotNull] MetricSender posMetricSender,
            [NotNull] IConfiguration configuration)
        {
            this.posOperationFactory = posOperationFactory;
            this.posOperationExecutor = posOperationExecutor;
            this.posMetricSender = posMetricSender;

            // Only configuration is checked for null here; the other arguments are stored as
            // given, with no check.
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
        }

        public RkDependencies Build()
        {
            // The database comes first because every repository below takes this factory.
            // InitializeDb has already applied migrations, so the schema exists before any
            // repository or job queries it.
            var dbContextFactory = InitializeDb();

            var repoCustomers = new CustomerInfoRepository(dbContextFactory);
            var repoOrders = new OrderInfoRepository(dbContextFactory);
            var repoPriceLimits = new PriceLimitsRepository(dbContextFactory);
            var repoCheckIns = new CheckInInfoRepository(dbContextFactory);
            var repoSettings = new SettingsRepository(dbContextFactory);
            var repoOrderPositions = new OrderPositionInfoRepository(dbContextFactory);
            var repoPayments = new PaymentInfoRepository(dbContextFactory);
            var repoPushDiscountTasks = new PushDiscountTaskInfoRepository(dbContextFactory);
            
            // The fiscal bindings provider takes the whole AppSettings, while the other four
            // providers get only the RkeeperXmlInterface section.
            var rk7OrderPositionFiscalBindingsDataProvider = new Rk7OrderPositionFiscalBindingsDataProvider(configuration.AppSettings);
            var rk7GetSystemInfoDataProvider = new Rk7GetSystemInfoDataProvider(configuration.AppSettings.RkeeperXmlInterface);
            var rk7ClassificatorsDataProvider = new Rk7ClassificatorsDataProvider(configuration.AppSettings.RkeeperXmlInterface);
            var rk7OrderDataProvider = new Rk7OrderDataProvider(configuration.AppSettings.RkeeperXmlInterface);
            var rk7OrderListDataProvider = new Rk7OrderListDataProvider(configuration.AppSettings.RkeeperXmlInterface);
            // This provider gets its own client from Rk7ClientFactory rather than sharing a
            // provider above, plus the FfMode bonus currency and both TsMode bonus currencies.
            var bonusAsDiscountSettingProvider = new BonusAsDiscountSettingProvider(Rk7ClientFactory.Create(configuration.AppSettings.RkeeperXmlInterface),
                configuration.AppSettings.FfMode.BonusCurrency, configuration.AppSettings.TsMode.BonusCurrency, configuration.AppSettings.TsMode.BonusCurrency2);
            // Started before the helper's Init, which receives this same provider instance.
            bonusAsDiscountSettingProvider.LoadNewValueIfNeedInBackground();
            // Init is called on the type, not on an instance, so whatever it configures is not
            // passed through the constructors below.
            BonusAsDiscountHelper.Init(bonusAsDiscountSettingProvider, configuration.AppSettings.BonusAsDiscount);

            // One OrderLinesConverter is shared by the order converter, the product limits factory
            // and the facade, so all three convert order lines with the same settings.
            var orderLinesConverter = new OrderLinesConverter(rk7ClassificatorsDataProvider, configuration.AppSettings.FfMode,
                configuration.AppSettings.TsMode, configuration.AppSettings.BonusAsDiscount, configuration.AppSettings.Rkeeper);
            var orderConverter = new OrderConverter(configuration.AppSettings, rk7OrderListDataProvider, orderLinesConverter);
            var productLimitsFactory = new ProductLimitsFactory(repoPriceLimits, configuration.AppSettings, orderLinesConverter);

            // Set before the facade and the jobs are created. If reading system info fails,
            // InitializeTerminalInfo logs the error and returns TerminalInfo.Default, so Build
            // continues.
            VelmeRixCommon.TerminalInfo = InitializeTerminalInfo(rk7GetSystemInfoDataProvider);

            // The facade receives neither the price limits repository nor the settings repository;
            // price limits reach it only through productLimitsFactory.
            var fcFacade = new FarCardsFacade(posOperationFactory, posOperationExecutor, posMetricSender, repoCustomers, repoOrders,
                repoCheckIns, repoOrderPositions, repoPayments, repoPushDiscountTasks,
                rk7OrderDataProvider, rk7OrderPositionFiscalBindingsDataProvider, rk7ClassificatorsDataProvider, rk7OrderListDataProvider,
                configuration, orderConverter, productLimitsFactory, orderLinesConverter);
            var fcController = new FarCardsController(fcFacade);
            
            var scheduler = InitializeJobs(
                rk7OrderDataProvider,
                rk7GetSystemInfoDataProvider,
                rk7OrderListDataProvider,
                repoCustomers,
                repoOrders,
                repoPriceLimits,
                repoOrderPositions,
                repoPayments,
                repoPushDiscountTasks,
                repoSettings,
                orderConverter,
                productLimitsFactory);

            // The push discount task repository is not kept here; after Build it is reachable only
            // through the facade and the push discount job.
            return new RkDependencies(
                dbContextFactory,
                repoCustomers,
                repoOrders,
                repoPriceLimits,
                repoCheckIns,
                repoSettings,
                repoOrderPositions,
                repoPayments,
                fcFacade,
                fcController,
                configuration.AppSettings,
                scheduler);
        }

        /// <summary>
        /// Runs the terminal info job's fetch once, synchronously, during Build instead of waiting
        /// for the job's first scheduled run. Any exception is logged at Error level and swallowed,
        /// and TerminalInfo.Default is returned instead, so a failing provider does not abort
        /// Build.
        /// </summary>
        [NotNull]
        private TerminalInfo InitializeTerminalInfo([NotNull] IDataProvider<Rk7SystemInfo> dataProvider)
        {
            try
            {
                return new RefreshTerminalInfoJob(dataProvider, configuration.AppSettings).GetTerminalInfo();
            }
            catch (Exception exc)
            {
                logger.Error(exc);
            }

            return TerminalInfo.Default;
        }

        /// <summary>
        /// Creates the Db folder under the application base directory if it is missing, logging
        /// before and after. It then opens a SQLite factory on rkpos.db inside that folder, for
        /// example &lt;base&gt;\Db\rkpos.db. One short-lived context labelled InitializeDb applies
        /// migrations and is disposed before the factory is returned, so later contexts start on
        /// the current schema.
        /// </summary>
        [NotNull]
        private DbContextFactory InitializeDb()
        {
            var dbPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Db");
            if (!Directory.Exists(dbPath))
            {
                logger.Warn("Database directory [" + dbPath + "] does not exists, creating...");
                Directory.CreateDirectory(dbPath);
                logger.Info("Database directory [" + dbPath + "] created succesfull");
            }

            var dbContextFactory = DbContextFactory.Sqlite(
                fullFilePath: Path.Combine(dbPath, "rkpos.db"),
                isSqlDetailedLogging: configuration.AppSettings.Plugin.IsDetailedSqlLogging);

            using (var dbContext = dbContextFactory.Create("InitializeDb"))
                dbContext.Migrate();

            return dbContextFactory;
        }

        /// <summary>
        /// Each job is optional: RegisterJob adds it only when its interval setting has a value.
        /// Job objects are built once here, not on every run, so all runs of a job share one
        /// instance and the dependencies its lambda captured.
        /// </summary>
        [NotNull]
        private Scheduler InitializeJobs(
            [NotNull] IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            [NotNull] IDataProvider<Rk7SystemInfo> rk7GetSystemInfoDataProvider,
            [NotNull] IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            [NotNull] ICustomerInfoRepository repoCustomers,
            [NotNull] IOrderInfoRepository repoOrders,
            [NotNull] IPriceLimitsRepository repoPriceLimits,
            [NotNull] IOrderPositionInfoRepository repoOrderPositions,
            [NotNull] IPaymentInfoRepository repoPayments,
            [NotNull] IPushDiscountTaskInfoRepository repoPushDiscountTasks,
            [NotNull] ISettingInfoRepository repoSettings,
            [NotNull] OrderConverter orderConverter,
            [NotNull] ProductLimitsFactory productLimitsFactory)
        {
            var scheduler = new Scheduler(Array.Empty<JobSettings>());

            // GetNotificationsDispatcherJob
            RegisterJob(
                scheduler,
                interval: configuration.AppSettings.Plugin.NotificationInterval,
                getJob: () => new GetNotificationsDispatcherJob(
                    posOperationFactory,
                    posOperationExecutor,
                    posMetricSender,
                    rk7OrderDataProvider,
                    rk7OrderListDataProvider,
                    repoCustomers,
                    repoOrders,
                    repoPriceLimits,
                    repoOrderPositions,
                    repoPayments,
                    configuration,
                    orderConverter,
                    productLimitsFactory));

            // PriceLimitsSyncJob
            RegisterJob(
                scheduler,
                interval: configuration.AppSettings.Plugin.PriceLimitsSyncInterval,
                getJob: () => new PriceLimitsSyncJob(repoPriceLimits, repoSettings, configuration.AppSettings),
                handleAtStart: true);

            // RefreshTerminalInfoJob
            RegisterJob(
                scheduler,
                interval: configuration.AppSettings.Plugin.RefreshTerminalInfoInterval,
                getJob: () => new RefreshTerminalInfoJob(rk7GetSystemInfoDataProvider, configuration.AppSettings));

            // PushLoyaltyDiscountDispatcherJob
            RegisterJob(
                scheduler,
                interval: configuration.AppSettings.Plugin.PushDiscountTasksInterval,
                getJob: () => new PushLoyaltyDiscountDispatcherJob(rk7OrderDataProvider, rk7OrderListDataProvider, repoPushDiscountTasks, configuration));

            return scheduler;
        }

        /// <summary>
        /// When interval is null the job is skipped and getJob is never invoked, so the job's
        /// constructor never runs. Otherwise getJob is called at once and its result is wrapped
        /// with the interval and the handleAtStart flag. handleAtStart defaults to false, and only
        /// the price limits sync job passes true.
        /// </summary>
        private static void RegisterJob(
            [NotNull] Scheduler scheduler,
            TimeSpan? interval,
            [NotNull] Func<IJob> getJob,
            bool handleAtStart = false)
        {
            if (interval != null)
                scheduler.Add(JobSettings.Create(getJob(), interval.Value, handleAtStart));
        }
    }
}
