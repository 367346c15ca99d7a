/*
 * Controls the agent's lifetime. Start builds all dependencies with RkAppBuilder and then starts
 * the job scheduler, and Stop disposes them. The Controller and FarCardsFacade properties expose
 * parts of what was built, and LoadSettings separately reads the JSON settings file.
 */
using System.IO;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Velmerix.Bll.Workflows;
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Daemon.EndPoint;
using JetBrains.Annotations;
using Newtonsoft.Json;
using NLog;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Rk.Daemon
{
    public class RkAppDaemon
    {
        /// <summary>
        /// Null until Start runs; Controller and FarCardsFacade dereference it, so reading either
        /// one before Start throws NullReferenceException.
        /// </summary>
        private RkDependencies dependencies;
        [NotNull] private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private const string AppSettingsFileName = "RkAppSettings.json";

        [NotNull]
        public IFarCards Controller => dependencies.FarCardsController;

        [NotNull]
        public FarCardsFacade FarCardsFacade => dependencies.FarCardsFacade;
        
        /// <summary>
        /// Настройки r_keeper-агента из файла RkAppSettings.json в каталоге <paramref name="directory"/>.
        /// </summary>
        [NotNull]
        public static RkAppSettings LoadSettings([NotNull] string directory)
        {
            // Reads the whole of directory/RkAppSettings.json; if the file is missing, the read
            // exception propagates to the caller.
            return JsonConvert.DeserializeObject<RkAppSettings>(File.ReadAllText(Path.Combine(directory, AppSettingsFileName)));
        }

        public RkAppDaemon Start(
            [NotNull] IVelmerixWorkflow posOperationFactory,
            [NotNull] IOperationExecutor posOperationExecutor,
            [NotNull] MetricSender posMetricSender,
            [NotNull] IConfiguration configuration
        )
        {
            dependencies = new RkAppBuilder(
                    posOperationFactory,
                    posOperationExecutor,
                    posMetricSender,
                    configuration)
                .Build();
            // Jobs begin only after the whole graph, including the migrated database, has been
            // built.
            dependencies.Scheduler.Start();
            return this;
        }

        public void Stop()
        {
            // The null-conditional call makes Stop before Start a no-op.
            dependencies?.Dispose();
        }
    }
}
