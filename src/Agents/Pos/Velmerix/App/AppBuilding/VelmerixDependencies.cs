using System;
using Agents.Pos.Core.Dal;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.TinyWorker;
using JetBrains.Annotations;

namespace Agents.Pos.Velmerix.App.AppBuilding
{
    /// <summary>
    /// Ядро, собранное AppVelmerixBuilder
    /// </summary>
    public class VelmerixDependencies : IDisposable
    {
        [NotNull] public Scheduler Scheduler { get; }
        [NotNull] public MetricSender MetricSender { get; }
        [NotNull] public IVelmerixWorkflow Workflow { get; }
        [NotNull] public IOperationExecutor OperationExecutor { get; }
        [NotNull] public IConfiguration Configuration { get; }
        [NotNull] public DbContextFactory DbContextFactory { get; }

        public VelmerixDependencies(
            [NotNull] Scheduler scheduler,
            [NotNull] MetricSender metricSender,
            [NotNull] IVelmerixWorkflow workflow,
            [NotNull] IOperationExecutor operationExecutor,
            [NotNull] IConfiguration configuration,
            [NotNull] DbContextFactory dbContextFactory)
        {
            Scheduler = scheduler;
            MetricSender = metricSender;
            Workflow = workflow;
            OperationExecutor = operationExecutor;
            Configuration = configuration;
            DbContextFactory = dbContextFactory;
        }

        public void Dispose()
        {
            Scheduler?.Dispose();
        }
    }
}
