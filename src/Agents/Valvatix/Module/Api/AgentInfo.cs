using System;
using System.Linq;
using Agents.Valvatix.Module.CommandHandlers.GetInfoCommand;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.Api
{
    /// <summary>
    /// Snapshot of the agent's state that SendClientInfo posts to the "Client" endpoint.
    /// </summary>
    public class AgentInfo
    {
        /// <summary>
        /// Only this overload fills InstalledCommandHandlers. The other leaves it null, and the API
        /// serializer then leaves it out of the JSON.
        /// </summary>
        public static AgentInfo Create(AgentSettings settings, CommandHandlerLibrary library)
        {
            return new AgentInfo(settings, library)
            {
                CuriosityVersion = Agents.Valvatix.Module.CuriosityVersion.Version,
                MachineName = Environment.MachineName,
                OperationSystem = Environment.OSVersion.VersionString
            };
        }
        public static AgentInfo Create(AgentSettings settings)
        {
            return new AgentInfo(settings)
            {
                CuriosityVersion = Agents.Valvatix.Module.CuriosityVersion.Version,
                MachineName = Environment.MachineName,
                OperationSystem = Environment.OSVersion.VersionString
            };
        }
        private AgentInfo(AgentSettings settings)
        {
            // The cast drops fractional milliseconds, e.g. an interval of 2500.7 ms becomes 2500.
            BaseCheckFrequencyInMs = (int)settings.BaseNewCommandsCheckInterval.TotalMilliseconds;
            // Both constructors start the current frequency at the base value, with no "after"
            // value.
            CurrentCheckFrequencyInMs = BaseCheckFrequencyInMs;
            CurrentCheckFrequencyAfterMs = null;
            SoftwareVersion = settings.SoftwareVersion;
            SoftwareName = settings.SoftwareName;
            CheckCounter = -1;
            StartedAt = settings.Launched;
        }
        private AgentInfo(AgentSettings settings, CommandHandlerLibrary library)
        {
            BaseCheckFrequencyInMs = (int)settings.BaseNewCommandsCheckInterval.TotalMilliseconds;
            CurrentCheckFrequencyInMs = BaseCheckFrequencyInMs;
            CurrentCheckFrequencyAfterMs = null;
            SoftwareVersion = settings.SoftwareVersion;
            SoftwareName = settings.SoftwareName;
            CheckCounter = -1;
            StartedAt = settings.Launched;
            // Lists one name/version entry per factory in the library, in the library's order.
            InstalledCommandHandlers = library.Factories.Select(l => new CommandInfo
            {
                Name = l.Name,
                Version = l.Version
            }).ToArray();
        }

        public int BaseCheckFrequencyInMs { get; set; }
        public int CurrentCheckFrequencyInMs { get; set; }
        public int? CurrentCheckFrequencyAfterMs { get; set; }
        public int CheckCounter { get; set; }
        public DateTime StartedAt { get; set; }

        public CommandInfo[] InstalledCommandHandlers { get; set; }
        /// <summary>
        /// Only the Create initializers set this, so it always equals CuriosityVersion.Version at
        /// creation.
        /// </summary>
        public int CuriosityVersion { get; private set; }
        public string OperationSystem { get; private set; }
        public string SoftwareVersion { get; private set; }
        public string SoftwareName { get; set; }
        public string MachineName { get; set; }

    }
}
