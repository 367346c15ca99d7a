/*
 * Builds the agent's whole object graph in one pass. Build opens the database and creates the
 * repositories, then wires a credentials callback into session-key options that the PosApiV2,
 * offline and settings HTTP clients all share. It starts the persistent request queue that the
 * batch sender sends through and picks one of three workflows from the local-payments setting and
 * the fast-anonymous flag. ConfigureJobs then registers the periodic jobs on a scheduler. The
 * private helpers and logging job read the settings field that Build stores, so they only work
 * after Build has run.
 */
using System;
using System.Text;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Common;
using Agents.Pos.Core;
using Agents.Pos.Core.Dal;
using Agents.Pos.Core.Dal.Repositories;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Core.Settings;
using Agents.Pos.Offliner;
using Agents.Pos.Offliner.ApiClient;
using Agents.Pos.Offliner.Jobs;
using Agents.Pos.Velmerix.App.Settings;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Settings.ApiClient;
using Agents.TinyWorker;
using Module.Pos.Auth.Credentials.Abstractions;
using Module.Pos.Auth.Credentials.Default;
using Module.Pos.Auth.Credentials.RKeeperRestaurant;
using NLog;

namespace Agents.Pos.Velmerix.App.AppBuilding
{
    /// <summary>
    /// Keeps the settings from the most recent Build call in a field, so one instance reflects
    /// whichever settings were passed last.
    /// </summary>
    public class AppVelmerixBuilder
    {
        private readonly ILogger log = LogManager.GetCurrentClassLogger();

        private AppVelmerixSettings settings;
        /// <summary>
        /// Handed to every HTTP client through the single httpClientSetup below; this class creates
        /// it empty and never adds to it.
        /// </summary>
        private readonly RequestHeaders staticHeaders = new RequestHeaders();

        /// <summary>
        /// Null until Build runs; Build replaces it on each call.
        /// </summary>
        public CredentialsLocator CredentialsLocator { get; private set; }

        /// <summary>
        /// Returns the wired dependencies; a null settings argument throws before the database or
        /// any client is touched.
        /// </summary>
        public VelmerixDependencies Build(AppVelmerixSettings settings)
        {
            if (settings == null) throw new ArgumentNullException();
            // Stored first because CreateBatchSender, ConfigureJobs and the logging job read this
            // field rather than taking settings as a parameter.
            this.settings = settings;

            var dbFactory = VelmerixDbHelper.InitializeDb();

            //Repositories
            var requestRepository = new RequestRepository(dbFactory);
            var promocodeRepository = new PromocodeRepository(dbFactory);
            var notificationRepository = new NotificationsRepository(dbFactory);
            // The cached organization repository is shared by the actual-settings load, the
            // footers, the sync jobs and the returned Configuration, so they all see the same
            // cache.
            var organizationRepository = new OrganizationRepositoryWithCache(new OrganizationRepository(dbFactory));
            var orderRepository = new OrderRepository(dbFactory);
            var guestRepository = new GuestRepository(dbFactory);
            var epochRepository = new EpochRepository(dbFactory);

            // AllowLocalPayments from these merged settings picks the workflow below and decides
            // whether the guest-sync jobs are registered.
            var actualSettings = VelmerixDbHelper.InitializeActualSettings(settings, organizationRepository);

            // The lambda reads settings each time the locator calls it instead of capturing values
            // now. A non-blank RestaurantId selects restaurant credentials; otherwise ExternalId
            // and Pin are used, so a whitespace-only RestaurantId falls through to the password
            // path.
            CredentialsLocator = CredentialsLocator.VariableCredentials(() =>
            {
                if (!string.IsNullOrWhiteSpace(settings.RestaurantId))
                {
                    // The second argument is the lowercase hex of the UTF-8 bytes of a fixed
                    // literal, produced by ToHexString below.
                    return RKeeperRestaurantCredentials.CreateFromRawRestaurantId(settings.RestaurantId, ToHexString(Encoding.UTF8.GetBytes("empty")));
                }
                IPosCredentials credetials = DefaultPosCredentials.CreateFromRawPassword(settings.ExternalId, settings.Pin);
                return credetials;
            });

            // One options object backs the three session-key holders created for PosApiV2, the
            // offline API and the settings API.
            var sessionKeyHolderOptions = new SessionKeyHolderOptions(settings.ConnectionSettings.AuthUri, CredentialsLocator, true, settings.ConnectionSettings.AsyncRequestTimeout);
            var httpClientSetup = new HttpClientSetup(staticHeaders, settings.ConnectionSettings.AsyncRequestTimeout);

            //PosApiV2
            var posV2HttpClient = PosHttpClient.Create(SessionKeyHolder.CreateFor.PosApiV2(sessionKeyHolderOptions), settings.ConnectionSettings.PosApiV2Uri, httpClientSetup, true, "posV2");
            // This client is shared by the request queue, the batch sender and several jobs, so
            // all PosApiV2 traffic goes through one HTTP client and its service state.
            var posV2ApiClient = new PosApiClient(posV2HttpClient, settings.ConnectionSettings.PosApiV2ApiSubPath);

            // These handlers only log; availability itself is read later through
            // ServiceState.ServiceIsAvailable.
            posV2HttpClient.ServiceState.ServiceBecomeOffline += (_, e) => { log.Warn("Service become offline: " + e.ToString()); };
            posV2HttpClient.ServiceState.ServiceBecomeOnline += _ => { log.Info("Service become online"); };

            //Builders
            var metricsQueue = new MetricsQueue(200);
            // The sender writes into the queue, and SendMetricsJob later reads that same queue.
            var metricSender = new MetricSender(metricsQueue);

            //Services
            var queueRequestRepository = RequestQueue.Create(() => posV2ApiClient, requestRepository, settings.ConnectionSettings.SyncRequestTimeout);
            queueRequestRepository.OnBadRequest += (_, e) => metricSender.Send(e.ToMetrics());
            queueRequestRepository.Start();
            var batchSender = CreateBatchSender(posV2ApiClient, queueRequestRepository);
            var promocodePool = new PromocodePool(promocodeRepository, AppVelmerixConstantsSettings.PromocodeRemainToLive);

            // Only the offline and fast modes create a check-in repository; in slow mode it stays
            // null and is passed to ConfigureJobs as null.
            ICheckinRepository checkinRepository = null;
            IVelmerixWorkflow velmerixWorkflow;
            // AllowLocalPayments wins over PreferFastAnonymous: when both are true the offline
            // workflow is built and the fast flag is ignored.
            if (actualSettings.AllowLocalPayments)
            {
                checkinRepository = new CheckinRepository(dbFactory);
                var queue = new CommandAndRequestQueue(queueRequestRepository);
                velmerixWorkflow = AppVelmerixBuilderHelper.CreateOfflineWorkflowMode(batchSender, metricSender, orderRepository, guestRepository, queue, organizationRepository, notificationRepository, promocodePool, settings, actualSettings);
            }
            else if (settings.PreferFastAnonymous)
            {
                checkinRepository = new CheckinRepository(dbFactory);
                velmerixWorkflow = AppVelmerixBuilderHelper.CreateFastWorkflowMode(batchSender, promocodePool, metricSender, notificationRepository, checkinRepository, settings, actualSettings, organizationRepository);
            }
            else
            {
                velmerixWorkflow = AppVelmerixBuilderHelper.CreateSlowWorkflowMode(batchSender, promocodePool, metricSender, notificationRepository, settings);
            }

            // These clients and the syncronizator are built in every mode, but only the guest-sync
            // jobs use them, and those are registered only when local payments are allowed.
            var offlineApiClient = GuestSyncApiClient.Create(SessionKeyHolder.CreateFor.Offliner(sessionKeyHolderOptions), settings.ConnectionSettings.OfflineApiUri, httpClientSetup);
            var syncronizator = new Syncronizator(offlineApiClient, guestRepository, epochRepository);
            var settingsApiClient = SettingsApiClient.Create(SessionKeyHolder.CreateFor.PosSettings(sessionKeyHolderOptions), settings.ConnectionSettings.SettingsApiUri, httpClientSetup);

            var jobs = ConfigureJobs(posV2HttpClient, posV2ApiClient, promocodePool, metricsQueue, notificationRepository, checkinRepository, orderRepository, settingsApiClient, organizationRepository, actualSettings, syncronizator);

            // The executor gets a delegate instead of a value, so each call reads the current
            // PosApiV2 availability that the ping job and service-state events maintain.
            return new VelmerixDependencies(jobs, metricSender, velmerixWorkflow, new HybridOperationExecutor(() => posV2HttpClient.ServiceState.ServiceIsAvailable), new Configuration(settings.Rk, organizationRepository), dbFactory);
        }

        /// <summary>
        /// Reuses SyncRequestTimeout as the batch timeout, and the request factory pulls the
        /// current client's extra headers at the moment a batch is built.
        /// </summary>
        private BatchSender CreateBatchSender(PosApiClient posV2ApiClient, RequestQueue requestQueue)
        {
            var batchRequestFactory = new BatchRequestFactory(CurrentRequestContext.GetCurrentClientAdditionalHeaders);
            var batchSendTimout = settings.ConnectionSettings.SyncRequestTimeout;
            return new BatchSender(posV2ApiClient, requestQueue, batchRequestFactory, batchSendTimout);
        }

        /// <summary>
        /// Any job whose configuration entry is null is skipped by RegisterJob. The guest-sync
        /// pair, however, dereferences its configurations directly, so those entries must be
        /// present when local payments are allowed.
        /// </summary>
        private Scheduler ConfigureJobs(
            PosHttpClient posApiV2HttpClient,
            PosApiClient posV2ApiClient,
            PromocodePool promocodePool,
            MetricsQueue metricsQueue,
            NotificationsRepository notificationsRepository,
            ICheckinRepository checkinRepository,
            OrderRepository orderRepository,
            SettingsApiClient settingsApiClient,
            IOrganizationRepository settingsRepository,
            ActualSettings actualSettings,
            Syncronizator syncronizator)
        {
            JobConfigurations jobConfigurations = settings.JobConfigurations;
            var scheduler = new Scheduler();

            scheduler.RegisterJob(jobConfigurations.HttpPingJob,
                () => new Core.Jobs.HttpPingJob(posApiV2HttpClient, TinyClient.HttpClientRequest.CreateGet(settings.ConnectionSettings.PosApiV2PingSubPath)));

            scheduler.RegisterJob(jobConfigurations.CompressLogJob,
                () => new Core.Jobs.CompressLogJob());

            scheduler.RegisterJob(jobConfigurations.ReservePromocodeJob,
                () => new Core.Jobs.ReservePromocodeJob(posV2ApiClient, promocodePool, actualSettings.ClientId, jobConfigurations.ReservePromocodeJob.PromocodesPoolSize));

            scheduler.RegisterJob(jobConfigurations.SendMetricsJob,
                () => new Core.Jobs.SendMetricsJob(metricsQueue, posV2ApiClient, () => settings.ExternalId, VelmerixAppInfo.Version, "Velmerix", 50));

            scheduler.RegisterJob(jobConfigurations.GetFastNotificationsJob,
                () => new Bll.Jobs.GetFastNotificationsJob(posV2ApiClient, notificationsRepository, checkinRepository));

            scheduler.RegisterJob(jobConfigurations.ExpiredOrdersCleanerJob,
                () => new Core.Jobs.ExpiredOrdersCleanerJob(orderRepository, jobConfigurations.ExpiredOrdersCleanerJob.OrdersExpirationTime));

            // This logging job has a fixed configuration that is independent of settings: it runs
            // every three hours and not at startup.
            scheduler.RegisterJob(new Core.Jobs.Configurations.SimpleJobConfiguration() { JobInterval = TimeSpan.FromHours(3), DoWorkAtStartup = false },
                () => new TinyWorker.SimpleJob(LogVersionAndSettingsInfo));

            if (actualSettings.AllowLocalPayments)
            {
                // The large and small guest-sync jobs are added as one synchronized group rather
                // than as two independent jobs.
                scheduler.Add(JobSettings.CreateSyncronized(new[]
                    {
                        JobSettings.Create(new LargeGuestSyncronizationJob(syncronizator, settingsRepository), jobConfigurations.LargeGuestSyncronizationJob.JobInterval, jobConfigurations.LargeGuestSyncronizationJob.DoWorkAtStartup),
                        JobSettings.Create(new SmallGuestSyncronizationJob(syncronizator, settingsRepository), jobConfigurations.SmallGuestSyncronizationJob.JobInterval, jobConfigurations.SmallGuestSyncronizationJob.DoWorkAtStartup)
                    })
                );
            }
            scheduler.RegisterJob(jobConfigurations.SyncSettingsJob,
                () => new Core.Jobs.SyncSettingsJob(settingsApiClient, settingsRepository));
            return scheduler;
        }

        private void LogVersionAndSettingsInfo()
        {
            log.Info($"Version: {VelmerixAppInfo.Version}\r\nSettings: \r\n{JsonHelper.SerializeForHuman(settings)}");
        }

        /// <summary>
        /// Writes two lowercase hex digits per byte, so for example bytes 0x0A, 0xFF become "0aff".
        /// The builder is presized to twice the byte count, and an empty array gives an empty
        /// string.
        /// </summary>
        static string ToHexString(byte[] bytes)
        {
            var hex = new StringBuilder(bytes.Length * 2);
            foreach (byte b in bytes)
            {
                hex.Append(b.ToString("x2"));
            }
            return hex.ToString();
        }
    }
}
