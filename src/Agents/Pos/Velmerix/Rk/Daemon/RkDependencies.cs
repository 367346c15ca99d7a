/*
 * Holds what RkAppBuilder.Build produced, so the daemon can reach the database factory,
 * repositories, facade, controller, settings and scheduler after startup. Every value is set once
 * in the constructor and exposed read-only. Disposal releases only the scheduler.
 */
using System;
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Daemon.EndPoint;
using Agents.Pos.Velmerix.Rk.Dal;
using Agents.TinyWorker;
using JetBrains.Annotations;

namespace Agents.Pos.Velmerix.Rk.Daemon
{
    public class RkDependencies : IDisposable
    {
        /// <summary>
        /// The same factory that every repository held here was built over.
        /// </summary>
        [NotNull] public DbContextFactory DataContextFactory { get; }
        [NotNull] public ICustomerInfoRepository RepoCustomers { get; }
        [NotNull] public IOrderInfoRepository RepoOrders { get; }
        [NotNull] public IPriceLimitsRepository RepoPriceLimits { get; }
        [NotNull] public ICheckInInfoRepository RepoCheckIns { get; }
        [NotNull] public ISettingInfoRepository RepoSettings { get; }
        [NotNull] public IOrderPositionInfoRepository RepoOrderPositions { get; }
        [NotNull] public IPaymentInfoRepository RepoPayments { get; }
        [NotNull] public FarCardsFacade FarCardsFacade { get; }
        /// <summary>
        /// Typed by its service contract; RkAppDaemon.Controller returns this instance.
        /// </summary>
        [NotNull] public IFarCards FarCardsController { get; }
        /// <summary>
        /// Taken from the configuration's AppSettings at build time.
        /// </summary>
        [NotNull] public RkAppSettings Settings { get; }
        [NotNull] public Scheduler Scheduler { get; }

        /// <summary>
        /// Arguments are stored without null checks; the NotNull annotations are the only guard.
        /// </summary>
        public RkDependencies(
            [NotNull] DbContextFactory dataContextFactory,
            [NotNull] ICustomerInfoRepository repoCustomers,
            [NotNull] IOrderInfoRepository repoOrders,
            [NotNull] IPriceLimitsRepository repoPriceLimits,
            [NotNull] ICheckInInfoRepository repoCheckIns,
            [NotNull] ISettingInfoRepository repoSettings,
            [NotNull] IOrderPositionInfoRepository repoOrderPositions,
            [NotNull] IPaymentInfoRepository repoPayments,
            [NotNull] FarCardsFacade farCarsFacade,
            [NotNull] IFarCards farCardsController,
            [NotNull] RkAppSettings settings,
            [NotNull] Scheduler scheduler)
        {
            DataContextFactory = dataContextFactory;
            RepoCustomers = repoCustomers;
            RepoOrders = repoOrders;
            RepoPriceLimits = repoPriceLimits;
            RepoCheckIns = repoCheckIns;
            RepoSettings = repoSettings;
            RepoOrderPositions = repoOrderPositions;
            RepoPayments = repoPayments;
            FarCardsFacade = farCarsFacade;
            FarCardsController = farCardsController;
            Settings = settings;
            Scheduler = scheduler;
        }

        /// <summary>
        /// RkAppDaemon.Stop reaches this method, which disposes only the scheduler; the database
        /// factory and the repositories are left as they are.
        /// </summary>
        public void Dispose()
        {
            Scheduler?.Dispose();
        }
    }
}
