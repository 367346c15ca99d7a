using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.ServiceModel;
using Agents.Valvatix.Module.Api;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.StartupSettings;
using global::Module.Pos.Auth.Credentials.Abstractions;
using global::Module.Pos.HttpClient;
using global::Module.Pos.HttpClient.Authenticator;

namespace Agents.Valvatix.Module
{
    public class ValvatixAgentDaemonBuilder
    {
        public static ValvatixAgentDaemonBuilder WithCredentials(IPosCredentials credentials)
        {
            return new ValvatixAgentDaemonBuilder(credentials)
                .WithTempDirectory("valvatixTempFolder")
                .WithUploadSettings(UploadSettings.Default)
                .WithMaxExecutionCommandCount(500)
                .WithSoftwareInfo(
                    Assembly.GetExecutingAssembly().GetName().Name,
                    Assembly.GetExecutingAssembly().GetName().Version.ToString())
                .SetLaunchedAt(DateTime.Now)
                .SethBaseCheckInterval(TimeSpan.FromSeconds(60))
                .SetDaemonHeartBeatInterval(TimeSpan.FromSeconds(1))
                .WithCustomAppDataPath(Path.Combine(Path.GetPathRoot(Environment.SystemDirectory + Path.DirectorySeparatorChar), "SolvonorAppData"));
        }

        private readonly List<DirectoryFilesSource> fileSources = new List<DirectoryFilesSource>();

        private string tempDirPath;
        private UploadSettings uploadSettings;
        private int maxExecutionCommandCount;
        private string softwareName;
        private string softwareVersion;
        private DateTime launchedAt;
        private TimeSpan checkNewCommandsInterval;
        private TimeSpan daemonHeartBeatInterval;
        private ILogger logger;
        private readonly IPosCredentials credentials;

        private string authHost;
        private PosHttpClientOptions authOptions;
        private string valvatixHost;
        private PosHttpClientOptions posClientOptions;
        private string appDataPath;
        private VelmerixSettings changableSettings;

        private ValvatixAgentDaemonBuilder(IPosCredentials credentials)
        {
            this.credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));
        }

        public ValvatixAgentDaemonBuilder WithTempDirectory(string tempDirPath = "valvatixTempFolder")
        {
            this.tempDirPath = tempDirPath;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithValvatixHost(string valvatixHost)
        {
            this.valvatixHost = valvatixHost;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithValvatixApiOptions(PosHttpClientOptions options)
        {
            posClientOptions = options;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithAuthHost(string authHost)
        {
            this.authHost = authHost;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithAuthApiOptions(PosHttpClientOptions options)
        {
            authOptions = options;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithUploadSettings(UploadSettings uploadSettings)
        {
            this.uploadSettings = uploadSettings;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithMaxExecutionCommandCount(int count)
        {
            maxExecutionCommandCount = count;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithSoftwareInfo(string softwareName, string softwareVersion)
        {
            this.softwareName = softwareName;
            this.softwareVersion = softwareVersion;
            return this;
        }

        public ValvatixAgentDaemonBuilder SetLaunchedAt(DateTime timestamp)
        {
            launchedAt = timestamp;
            return this;
        }

        public ValvatixAgentDaemonBuilder SethBaseCheckInterval(TimeSpan checkNewCommandsInterval)
        {
            this.checkNewCommandsInterval = checkNewCommandsInterval;
            return this;
        }

        public ValvatixAgentDaemonBuilder SetDaemonHeartBeatInterval(TimeSpan daemonHeartBeatInterval)
        {
            this.daemonHeartBeatInterval = daemonHeartBeatInterval;
            return this;
        }

        public ValvatixAgentDaemonBuilder TryAddLogSource(string relativeOrAbsolutePath, string name, string description)
        {
            if (!string.IsNullOrWhiteSpace(relativeOrAbsolutePath))
            {
                string absolutePath = ValvatixHelper.GetAbsolutePath(relativeOrAbsolutePath);
                if (Directory.Exists(absolutePath))
                {
                    fileSources.Add(new DirectoryFilesSource(name, description, absolutePath));
                }
            }

            return this;
        }

        public ValvatixAgentDaemonBuilder WithCustomLogger(ILogger logger)
        {
            this.logger = logger;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithChangeConfig(VelmerixSettings changableSettings)
        {
            this.changableSettings = changableSettings;
            return this;
        }

        public ValvatixAgentDaemonBuilder WithCustomAppDataPath(string appDataPath)
        {
            this.appDataPath = appDataPath;
            return this;
        }

        private AgentDaemon Build()
        {
            logger = logger ?? NLogger.Default;

            Logging.Logger.SetLogger(() => logger);

            AgentSettings settings = new AgentSettings(
                launchedAt,
                fileSources.ToArray(),
                PrepareTempDirectory(),
                checkNewCommandsInterval,
                uploadSettings,
                maxExecutionCommandCount,
                daemonHeartBeatInterval,
                softwareVersion,
                softwareName, changableSettings == null? null: new LauncherParameters(appDataPath, changableSettings));

            CommandHandlerLibrary commandLibrary = ValvatixAgentServiceHelper.GetCommandHandlerLibrary();

            var client = CreatePosHttpClient();
            ValvaTixApi valvaTixApi = new ValvaTixApi(client);
            return new AgentDaemon(new AgentTimer(), valvaTixApi, settings, commandLibrary, null);
        }

        private PosHttpClient CreatePosHttpClient()
        {
            if (posClientOptions == null && string.IsNullOrWhiteSpace(valvatixHost))
            {
                throw new InvalidOperationException("Valvatix address must be set");
            }

            if (authOptions == null && string.IsNullOrWhiteSpace(authHost))
            {
                throw new InvalidOperationException("Auth address must be set");
            }

            IAuthenticator authenticator = new HttpAuthenticator(
                "valvatix",
                credentials,
                authOptions ?? new PosHttpClientOptions()
                {
                    BaseAddress = authHost,
                    Timeout = TimeSpan.FromSeconds(3),
                    RetryCount = 2
                });

            return new PosHttpClient(
                authenticator,
                posClientOptions ?? new PosHttpClientOptions()
                {
                    BaseAddress = valvatixHost,
                    Timeout = TimeSpan.FromSeconds(3),
                    RetryCount = 2
                },
                new global::Module.Pos.HttpClient.AgentInfo(softwareName, softwareVersion));
        }

        private DirrectoryTempFolder PrepareTempDirectory()
        {
            string absolutePath = ValvatixHelper.GetAbsolutePath(tempDirPath);

            if (!Directory.Exists(absolutePath))
            {
                Directory.CreateDirectory(absolutePath);
            }

            logger.Info($"Checking write permissions for {absolutePath}", true);

            if (ValvatixHelper.HasWriteAccessToFolder(absolutePath))
            {
                logger.Info($"We got write permissions", true);
            }
            else
            {
                throw new AddressAccessDeniedException($"No write permissions for {absolutePath}");
            }

            logger.Info("Clearing up the temp folder", true);
            
            DirrectoryTempFolder result = new DirrectoryTempFolder(absolutePath);
            ValvatixHelper.ClearTempDirrectory(result);
            return result;
        }

        public AgentDaemon Start()
        {
            AgentDaemon daemon = Build();

            logger.Info("Starting valvatix daemon", true);

            daemon.Start(new IDaemonStartAction[]
            {
                new SendGetInfoStartAction(),
            });

            return daemon;
        }
    }
}
