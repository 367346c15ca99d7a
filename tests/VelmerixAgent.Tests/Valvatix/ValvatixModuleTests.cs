namespace VelmerixAgent.Tests.Valvatix
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using Agents.Valvatix.Module;
    using Agents.Valvatix.Module.Core;
    using Agents.Valvatix.Module.StartupSettings;
    using Module.Pos.Auth.Credentials.Default;
    using Newtonsoft.Json.Linq;
    using StandIns;
    using Xunit;

    /// <summary>The module as ValvatixAgentDaemonBuilder starts it, against the management stand-in.</summary>
    [Collection("Valvatix")]
    public sealed class ValvatixModuleTests : IDisposable
    {
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(20);
        private readonly string root = Path.Combine(Path.GetTempPath(), "valvatix-" + Guid.NewGuid().ToString("N"));
        private readonly ValvatixStandIn server;
        private AgentDaemon agent;

        public ValvatixModuleTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "Logs"));
            File.WriteAllBytes(Path.Combine(root, "Logs", "agent.log"), Enumerable.Range(0, 2500).Select(i => (byte)(i % 251)).ToArray());
            File.WriteAllText(Path.Combine(root, "Logs", "notes.txt"), "not a log");
            server = (ValvatixStandIn)new ValvatixStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")).Start(0);
            agent = Start();
        }

        private AgentDaemon Start()
        {
            return ValvatixAgentDaemonBuilder.WithCredentials(DefaultPosCredentials.CreateFromRawPassword("1234", "4321"))
                .WithTempDirectory(Path.Combine(root, "Temp"))
                .WithAuthHost(server.BaseUri)
                .WithValvatixHost(server.BaseUri)
                .SethBaseCheckInterval(TimeSpan.FromMilliseconds(200))
                .SetDaemonHeartBeatInterval(TimeSpan.FromMilliseconds(50))
                .WithCustomAppDataPath(Path.Combine(root, "AppData"))
                .TryAddLogSource(Path.Combine(root, "Logs"), "logs", "Agent logs")
                .WithChangeConfig(new VelmerixRestaurantId(new KeyValuePair<string, string>("RestaurantId", "777")))
                .Start();
        }

        public void Dispose()
        {
            agent.Dispose();
            server.Dispose();
            Directory.Delete(root, true);
        }

        private string Run(string name, string arguments = null, string until = "finished")
        {
            var id = server.Enqueue(name, arguments);
            Assert.True(server.WaitFor(() => server.LastState(id) == until, Wait), name + ": " + string.Join(" | ", server.StatesOf(id)));
            return string.Join(" | ", server.StatesOf(id));
        }

        [Fact]
        public void StartReportsInfoThenPollsCommandsAndSendsTheirStatuses()
        {
            Assert.True(server.WaitFor(() => server.ClientInfos.Length > 0, Wait));
            var handlers = server.ClientInfos[0]["InstalledCommandHandlers"].Select(h => (string)h["Name"]).ToArray();
            Assert.Contains("GetLogs", handlers);
            Assert.Equal(9, handlers.Length);

            Assert.Equal("scheduled | running: Starting  command GetInfo | finished", Run("GetInfo"));
            Assert.Equal(2, server.ClientInfos.Length);
            Run("NoSuchCommand", until: "notFound");
            Assert.Equal(1, server.AuthCount);
        }

        [Fact]
        public void LogSourcesListAndUploadInPortions()
        {
            Run("GetLogSourcesList");
            var sources = server.LogSourceLists.Last()["Sources"];
            Assert.Equal("logs", (string)sources.Single()["SourceId"]);

            const string filter = "{\"LogNameFilter\":\".*\\\\.log\"}";
            Run("GetLogsList", filter);
            var log = server.LogLists.Last()["LogInfos"].Single();
            Assert.Equal("agent.log", (string)log["Name"]);
            Assert.Equal(2500, (int)log["SizeInBytes"]);

            Run("GetLogs", "{\"Filter\":" + filter + ",\"UploadSettings\":{\"MaxPortionSize\":1000,\"InterPortionDelay\":10}}");
            Assert.Equal(File.ReadAllBytes(Path.Combine(root, "Logs", "agent.log")), server.Uploaded("logs", "agent.log"));
            Assert.Equal(3, server.UploadedPortions("logs", "agent.log"));
            Assert.Null(server.Uploaded("logs", "notes.txt"));
        }

        [Theory]
        [InlineData("farcards_2.1.0.zip", @"Farcards/2.1.0", "Farcards.ini")]
        [InlineData("wsa_1.0.0.zip", @"Wsa/1.0.0", "WsaConfig.json")]
        public void AutoUpdateDownloadsChangedPortionsThenInstalls(string file, string agentDir, string unpacked)
        {
            Run("RequestAllFileChunkList", "[\"" + file + "\"]");
            Assert.True(server.WaitFor(() => server.InstallMessages.Contains("File " + file + " installed"), Wait));

            var portions = server.PortionsDiffs.Select(d => d.Single()["FileChunks"].Count()).ToArray();
            Assert.Equal(new[] { server.Issued("GetPartOfFile").Length, 0 }, portions);
            Assert.True(portions[0] > 1);
            Assert.All(server.Issued("GetPartOfFile"), id => Assert.Equal("finished", server.LastState(id)));
            var name = Path.GetFileNameWithoutExtension(file);
            Assert.Equal(server.FileContent(file), File.ReadAllBytes(Path.Combine(root, "AppData", "DownloadedFiles", name, file)));
            Assert.True(File.Exists(Path.Combine(root, "AppData", "Agents", agentDir, unpacked)));
        }

        [Fact]
        public void VelmerixUpdateChangesTheRestaurantIdInItsSettings()
        {
            Run("RequestAllFileChunkList", "[\"velmerix_1.5.0.zip\"]");
            Assert.True(server.WaitFor(() => server.Issued("InstallFile").Any(id => server.LastState(id) != null && server.LastState(id) != "scheduled" && server.LastState(id) != "running"), Wait));

            var settings = JObject.Parse(File.ReadAllText(Path.Combine(root, "AppData", "Agents", "Velmerix", "1.5.0", "VelmerixAppSettings.json")));
            Assert.Equal("777", (string)settings["RestaurantId"]);
            Assert.False((bool)settings["PreferFastAnonymous"]);
        }

        [Fact]
        public void CancelListedCommandsThenAllAndLaterCommandsStillRun()
        {
            const string slowUpload = "{\"LogPaths\":[{\"SourceId\":\"logs\",\"LogName\":\"agent.log\"}],\"UploadSettings\":{\"MaxPortionSize\":100,\"InterPortionDelay\":60000}}";
            var upload = server.Enqueue("GetLogs", slowUpload);
            var other = server.Enqueue("GetLogs", slowUpload);
            Assert.True(server.WaitFor(() => server.UploadedPortions("logs", "agent.log") == 1 && server.LastState(other) == "running", Wait));
            Run("Cancel", "{\"CommandIds\":[\"" + upload + "\",\"" + other + "\"]}");
            Assert.Equal("canceled", server.LastState(upload));
            Assert.Equal("canceled", server.LastState(other));

            var second = server.Enqueue("GetLogs", slowUpload);
            Assert.True(server.WaitFor(() => server.LastState(second) == "running", Wait));
            Run("Cancel");
            Assert.Equal("canceled", server.LastState(second));

            Run("GetInfo");

            // the canceled uploads leave their copies in the temp folder: the next start clears it
            Assert.NotEmpty(Directory.GetFiles(Path.Combine(root, "Temp")));
            agent.Dispose();
            agent = Start();
            Assert.Empty(Directory.GetFiles(Path.Combine(root, "Temp")));
        }

        [Fact]
        public void RestartServiceRunsAsFarAsMonoAllows()
        {
            Run("RestartService");
        }
    }
}
