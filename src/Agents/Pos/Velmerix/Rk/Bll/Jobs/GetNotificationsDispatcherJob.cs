/*
 * Picks which notification job runs for the RK7 agent and hands each scheduled run to it. The
 * constructor reads PassAllBillsXmlData once. When the flag is set, it builds both a single-FR and
 * a multi-FR job and leaves the direct job null; otherwise it builds only the direct job. Do runs
 * the direct job whenever it exists; otherwise it asks the organization settings on every call
 * whether MultiFr is on, so that switch can change between runs without rebuilding this object.
 */
using System;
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
using Agents.TinyWorker;
using Module.Rk7XmlInterface.Client.Dto;

namespace Agents.Pos.Velmerix.Rk.Bll.Jobs
{
    public class GetNotificationsDispatcherJob : IJob
    {
        /// <summary>
        /// Kept so Do can re-read the organization settings on each run.
        /// </summary>
        private readonly IConfiguration configuration;

        private readonly IJob jobGetDirectNotifications;
        private readonly IJob jobSingleFr;
        private readonly IJob jobMultiFr;

        public GetNotificationsDispatcherJob(
            IVelmerixWorkflow posOperationFactory,
            IOperationExecutor posOperationExecutor,
            MetricSender posMetricSender,
            IFilteredDataProvider<Rk7Order, string> rk7OrderDataProvider,
            IFilteredDataProvider<IEnumerable<Rk7OrderItem>, OrderListFilter> rk7OrderListDataProvider,
            ICustomerInfoRepository repoCustomers,
            IOrderInfoRepository repoOrders,
            IPriceLimitsRepository repoPriceLimits,
            IOrderPositionInfoRepository repoOrderPositions,
            IPaymentInfoRepository repoPayments,
            IConfiguration configuration,
            OrderConverter orderConverter,
            ProductLimitsFactory productLimitsFactory)
        {
            this.configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));

            // The flag is read only here, so changing PassAllBillsXmlData later does not affect a
            // dispatcher that is already built. Only configuration is null-checked; the other
            // dependencies are passed on as given.
            if (configuration.AppSettings.Solvonor.PassAllBillsXmlData)
            {
                this.jobSingleFr = new GetNotificationsJobSingleFr(
                    posOperationFactory,
                    posOperationExecutor,
                    posMetricSender,
                    rk7OrderDataProvider,
                    rk7OrderListDataProvider,
                    repoOrders,
                    configuration.AppSettings,
                    orderConverter,
                    productLimitsFactory);
                this.jobMultiFr = new GetNotificationsJobMultiFr(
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
                    configuration.AppSettings);
            }
            else
            {
                this.jobGetDirectNotifications = new GetDirectNotificationsJobSingleFr(
                    posOperationFactory,
                    posOperationExecutor,
                    posMetricSender,
                    rk7OrderDataProvider,
                    rk7OrderListDataProvider,
                    configuration.AppSettings);
            }
        }

        /// <summary>
        /// A non-null direct job wins. Otherwise MultiFr false runs jobSingleFr and true runs
        /// jobMultiFr; both of these exist exactly when the direct job does not.
        /// </summary>
        public JobResult Do() =>
            this.jobGetDirectNotifications != null ? this.jobGetDirectNotifications.Do() :
            !this.configuration.GetOrganizationSettings().MultiFr ? this.jobSingleFr.Do() : this.jobMultiFr.Do();
    }
}
