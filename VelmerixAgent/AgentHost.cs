namespace Agents.Pos.Velmerix.Agent
{
    using System;
    using System.IO;
    using System.ServiceModel;
    using System.ServiceModel.Web;
    using Agents.Pos.Velmerix.App.AppBuilding;
    using Agents.Pos.Velmerix.App.Settings;
    using Agents.Pos.Velmerix.Rk.Daemon;
    using Agents.Pos.Velmerix.Rk.Daemon.EndPoint;
    using Agents.Valvatix.Module;
    using Agents.Valvatix.Module.Core;
    using Agents.Valvatix.Module.StartupSettings;
    using Newtonsoft.Json;
    using NLog;

    /// <summary>
    /// The program's start: reads the settings beside the program, builds and starts the core (AppVelmerixBuilder), the r_keeper daemon (RkAppDaemon),
    /// the FarCards endpoint and the Valvatix module (ValvatixAgentDaemonBuilder); Dispose stops them in the reverse order.
    /// </summary>
    public sealed class AgentHost : IDisposable
    {
        public const string VelmerixSettingsFileName = "VelmerixAppSettings.json";

        private readonly ILogger log = LogManager.GetCurrentClassLogger();

        private VelmerixDependencies velmerix;
        private RkAppDaemon rkDaemon;
        private WebServiceHost farCardsHost;
        private WebServiceHost rkNkHttpHost;
        private AgentDaemon valvatix;

        private AgentHost()
        {
        }

        public static AgentHost Start(string directory, string farCardsUri, string valvatixUri, string valvatixAuthUri)
        {
            var host = new AgentHost();
            try
            {
                host.StartAll(directory, farCardsUri, valvatixUri, valvatixAuthUri);
            }
            catch (Exception)
            {
                host.Dispose();
                throw;
            }

            return host;
        }

        private void StartAll(string directory, string farCardsUri, string valvatixUri, string valvatixAuthUri)
        {
            var settingsJson = File.ReadAllText(Path.Combine(directory, VelmerixSettingsFileName));
            var settings = JsonConvert.DeserializeObject<AppVelmerixSettings>(settingsJson);
            settings.Rk = RkAppDaemon.LoadSettings(directory);

            var builder = new AppVelmerixBuilder();
            velmerix = builder.Build(settings);
            velmerix.Scheduler.Start();

            rkDaemon = new RkAppDaemon().Start(velmerix.Workflow, velmerix.OperationExecutor, velmerix.MetricSender, velmerix.Configuration);

            farCardsHost = XmlWebHost.Open(rkDaemon.Controller, typeof(IFarCards), new Uri(farCardsUri));
            rkNkHttpHost = XmlWebHost.Open(new RkNkHttpController(rkDaemon.FarCardsFacade), typeof(IRkNkHttp), new Uri(farCardsUri.TrimEnd('/') + "/rknkhttp"));
            log.Info($"FarCards endpoint: {farCardsUri}");

            valvatix = ValvatixAgentDaemonBuilder.WithCredentials(builder.CredentialsLocator.GetOrThrow())
                .WithValvatixHost(valvatixUri)
                .WithAuthHost(valvatixAuthUri)
                .TryAddLogSource(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "logs"), "Logs", "Agent logs (NLog.config)")
                .WithChangeConfig(new VelmerixJsonSettings(settingsJson))
                .Start();
        }

        public void Dispose()
        {
            valvatix?.Dispose();
            Close(rkNkHttpHost);
            Close(farCardsHost);
            rkDaemon?.Stop();
            velmerix?.Dispose();
            log.Info("Stopped");
        }

        private static void Close(ServiceHostBase host)
        {
            if (host?.State == CommunicationState.Opened)
            {
                host.Close();
            }
        }
    }
}
