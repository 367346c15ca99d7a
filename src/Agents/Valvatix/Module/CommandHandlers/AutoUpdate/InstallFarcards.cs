using System;
using System.Diagnostics;
using System.IO;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.StartupSettings;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class FarcardsInstall: IInstallFile
    {
        private const string FarcardsFileName = "Farcards.exe";
        private readonly ILogger logger = Logger.Current;

        public void Install(AutoUpdateInfo autoUpdateInfo, AgentSettings agentSettings)
        {
            InstallFile(autoUpdateInfo.PathToAgentDirectory);
        }

        private void InstallFile(string pathToAgentDirectory)
        {
            try
            {
                var startInfo = RunFarcardsProcess(pathToAgentDirectory, FarcardsFileName, "desktop");
                Process.Start(startInfo);
            }
            catch (Exception e)
            {
                logger.Error("Ошибка при установки Farcards!");
                logger.Error(e);
            }
        }

        private ProcessStartInfo RunFarcardsProcess(string pathToAgentDirectory, string farcardsExe, string commandName)
        {
            logger.Info($"Now i will {commandName} {farcardsExe} file",important:true);
            var path = Path.Combine(pathToAgentDirectory, farcardsExe);
            var args = "/" + commandName;

            var startInfo = new ProcessStartInfo(path, args)
            {
                CreateNoWindow = false,
                WindowStyle =ProcessWindowStyle.Normal,
                UseShellExecute = true
            };
            return startInfo;
        }
    }
}
