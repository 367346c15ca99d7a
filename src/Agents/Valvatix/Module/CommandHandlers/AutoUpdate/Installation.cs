using System;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.StartupSettings;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class Installation
    {
        private readonly AutoUpdateInfo autoUpdateInfo;
        private readonly AgentSettings agentSettings;
        public IInstallFile InstallFile;
        public Installation(AutoUpdateInfo autoUpdateInfo, AgentSettings agentSettings)
        {
            if (autoUpdateInfo == null)
                throw new ArgumentNullException(nameof(autoUpdateInfo));
            if (agentSettings == null)
                throw new ArgumentNullException(nameof(agentSettings));

            this.autoUpdateInfo = autoUpdateInfo;
            this.agentSettings = agentSettings;
        }

        public void Run()
        {
            InstallFile.Install(autoUpdateInfo, agentSettings);
        }
    }
}
