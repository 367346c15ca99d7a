/*
 * Immutable bundle of the agent's configuration, passed to the daemon, the scheduler and the
 * handler context. Only the constructor sets the values, and none of them are validated.
 */
using System;
using System.Collections.ObjectModel;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.StartupSettings;

namespace Agents.Valvatix.Module.Dto
{
    public class AgentSettings
    {
        /// <summary>
        /// ReadOnlyCollection wraps the given array without copying it, so later changes to that
        /// array show through; a null array throws ArgumentNullException.
        /// </summary>
        public ReadOnlyCollection<IFilesSource> FilesSources { get; }

        /// <summary>
        /// AgentDaemon builds its CheckInterval from this, so it is the poll period used whenever
        /// no temporary interval is active.
        /// </summary>
        public TimeSpan BaseNewCommandsCheckInterval { get; }

        public UploadSettings BaseUploadSettings { get; }

        /// <summary>
        /// Upper bound on how many commands are taken from the queue on one daemon tick.
        /// </summary>
        public int MaxExecutionCommandCount { get; }

        /// <summary>
        /// Period handed to the timer, which sets how often the daemon's tick runs.
        /// </summary>
        public TimeSpan DaemonRunInterval { get; }

        public string SoftwareVersion { get; }

        public string SoftwareName { get; }

        public DateTime Launched { get; }

        public ITempFolder TempFolder { get; }

        public LauncherParameters LauncherParameters { get; }

        public AgentSettings(
            DateTime launched,
            IFilesSource[] filesSources,
            ITempFolder tempFolder,
            TimeSpan baseNewCommandsCheckInterval,
            UploadSettings baseUploadSettings,
            int maxExecutionCommandCount,
            TimeSpan daemonRunInterval,
            string softwareVersion,
            string softwareName,
            LauncherParameters launcherParameters)
        {
            Launched = launched;
            TempFolder = tempFolder;
            BaseNewCommandsCheckInterval = baseNewCommandsCheckInterval;
            FilesSources = new ReadOnlyCollection<IFilesSource>(filesSources);
            BaseUploadSettings = baseUploadSettings;
            MaxExecutionCommandCount = maxExecutionCommandCount;
            DaemonRunInterval = daemonRunInterval;
            SoftwareVersion = softwareVersion;
            SoftwareName = softwareName;
            LauncherParameters = launcherParameters;
        }
    }
}
