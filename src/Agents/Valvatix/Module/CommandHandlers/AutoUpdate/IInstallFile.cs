using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.StartupSettings;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public interface IInstallFile
    {
        /// <summary>
        /// Gets both the update description and the agent settings for one install.
        /// </summary>
        void Install(AutoUpdateInfo autoUpdateInfo, AgentSettings agentSettings);
    }
}
