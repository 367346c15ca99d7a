/*
 * Static factories that turn the app settings into footer builders and workflow objects for the
 * builder class, plus a Scheduler extension that registers a job only when its configuration is
 * present. Each footer factory checks UseXmlCheques and returns either an XML builder or a text
 * builder with the fixed tape width. Both footer factories parse ConnectionSettings.WebAppUri with
 * new Uri, so a null or malformed value throws while the workflow is being built.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.Dal;
using Agents.Pos.Core.Dal.Repositories;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Jobs.Configurations;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Settings;
using Agents.Pos.Velmerix.App.Settings;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Jobs;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.TinyWorker;

namespace Agents.Pos.Velmerix.App.AppBuilding
{
    public static class AppVelmerixBuilderHelper
    {
        /// <summary>
        /// Pairs the footer for unrecognised guests with the footer used when an offline precheque
        /// fails.
        /// </summary>
        public static FooterBuilders GetFooters(AppVelmerixSettings settings, ActualSettings actualSettings, IOrganizationRepository organizationRepository)
        {
            return new FooterBuilders(
                GetFastPromocodeFooter(settings, actualSettings, organizationRepository),
                GetFailurePromocodeFooter(settings));
        }

        /// <summary>
        /// Takes its text from the static OfflineFailedPrechequeText, and its text variant is built
        /// without the organization repository.
        /// </summary>
        private static IFooterBuilder GetFailurePromocodeFooter(AppVelmerixSettings settings)
        {
            var webAppUri = new Uri(settings.ConnectionSettings.WebAppUri);
            string failureFooterMessage = settings.OfflineFailedPrechequeText;
            if (settings.UseXmlCheques)
            {
                return new XmlFooterBuilder(failureFooterMessage, webAppUri);
            }
            return new TextFooterBuilder(AppVelmerixConstantsSettings.TextChequeTapeWith, failureFooterMessage, webAppUri);
        }

        /// <summary>
        /// Takes its text from actualSettings.FooterForUnknownUser, so it follows the merged
        /// settings; its text variant also gets the organization repository.
        /// </summary>
        private static IFooterBuilder GetFastPromocodeFooter(AppVelmerixSettings settings, ActualSettings actualSettings, IOrganizationRepository organizationRepository)
        {
            var webAppUri = new Uri(settings.ConnectionSettings.WebAppUri);
            string nonAuthenticatedFooterMessage = actualSettings.FooterForUnknownUser;
            if (settings.UseXmlCheques)
            {
                return new XmlFooterBuilder(nonAuthenticatedFooterMessage, webAppUri);
            }
            return new TextFooterBuilder(AppVelmerixConstantsSettings.TextChequeTapeWith, nonAuthenticatedFooterMessage, webAppUri, organizationRepository);
        }

        /// <summary>
        /// Slow mode gets only the failure footer and no check-in repository.
        /// </summary>
        public static IVelmerixWorkflow CreateSlowWorkflowMode(BatchSender batchSender, PromocodePool promocodePool, MetricSender metricSender, NotificationsRepository notificationRepository, AppVelmerixSettings settings)
        {
            IFooterBuilder failureFooterBuilder = GetFailurePromocodeFooter(settings);
            return new VelmerixSlowWorkflow(batchSender, failureFooterBuilder, promocodePool, metricSender, notificationRepository, settings.ConnectionSettings.SyncRequestTimeout, settings.ConnectionSettings.PaymentSyncRequestTimeout);
        }

        /// <summary>
        /// Fast mode gets both footers and the check-in repository, along with the sync and payment
        /// timeouts.
        /// </summary>
        public static IVelmerixWorkflow CreateFastWorkflowMode(BatchSender batchSender, PromocodePool promocodePool, MetricSender metricSender, NotificationsRepository notificationRepository, ICheckinRepository checkinRepository, AppVelmerixSettings settings, ActualSettings actualSettings, IOrganizationRepository organizationRepository)
        {
            var footerBuilders = GetFooters(settings, actualSettings, organizationRepository);
            return new VelmerixFastWorkflow(batchSender, footerBuilders, promocodePool, metricSender, notificationRepository, checkinRepository, settings.ConnectionSettings.SyncRequestTimeout, settings.ConnectionSettings.PaymentSyncRequestTimeout);
        }

        /// <summary>
        /// Passes two fast-promocode footer instances built from the same inputs, and uses the
        /// command queue that wraps the persistent request queue.
        /// </summary>
        public static IVelmerixWorkflow CreateOfflineWorkflowMode(BatchSender batchSender, MetricSender metricSender, OrderRepository orderRepository, GuestRepository guestRepository, CommandAndRequestQueue requestQueue, IOrganizationRepository organizationRepository, NotificationsRepository notificationRepository, PromocodePool pool, AppVelmerixSettings settings, ActualSettings actualSettings)
        {
            return new VelmerixOfflinerWorkflow(batchSender, orderRepository, guestRepository, organizationRepository, notificationRepository,
                requestQueue, GetFastPromocodeFooter(settings, actualSettings, organizationRepository), GetFastPromocodeFooter(settings, actualSettings, organizationRepository), metricSender, pool, settings.ConnectionSettings.SyncRequestTimeout, settings.ConnectionSettings.PaymentSyncRequestTimeout);
        }

        /// <summary>
        /// When the configuration is present, getJob runs once right away, so the job object exists
        /// from registration onward. A null configuration means the job is never created or added,
        /// which is how an absent entry disables it.
        /// </summary>
        public static void RegisterJob(this Scheduler scheduler, SimpleJobConfiguration jobConfiguration, Func<IJob> getJob)
        {
            if (jobConfiguration != null)
            {
                scheduler.Add(JobSettings.Create(getJob(), jobConfiguration.JobInterval, jobConfiguration.DoWorkAtStartup));
            }
        }
    }
}
