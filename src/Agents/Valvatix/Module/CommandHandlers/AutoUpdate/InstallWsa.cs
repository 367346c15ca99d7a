using System;
using System.Diagnostics;
using System.IO;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.StartupSettings;
using Newtonsoft.Json;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    /// <summary>
    /// Установка WSA: настройки дилера (WsaConfig.json из архива) передаются установщику Wsa.exe
    /// </summary>
    public class WsaInstall: IInstallFile
    {
        private const string WsaFileName = "Wsa.exe";
        private const string WsaConfigFileName = "WsaConfig.json";
        private readonly ILogger logger = Logger.Current;

        public void Install(AutoUpdateInfo autoUpdateInfo, AgentSettings agentSettings)
        {
            var pathToConfig = Path.Combine(autoUpdateInfo.PathToAgentDirectory, WsaConfigFileName);
            if (!File.Exists(pathToConfig))
            {
                throw new FileNotFoundException("Не могу найти " + pathToConfig);
            }

            var wsaConfig = JsonConvert.DeserializeObject<WsaConfig>(File.ReadAllText(pathToConfig));
            InstallFile(autoUpdateInfo.PathToAgentDirectory, wsaConfig);
        }

        private void InstallFile(string pathToAgentDirectory, WsaConfig wsaConfig)
        {
            try
            {
                logger.Info($"Now i will install {WsaFileName} for dealer {wsaConfig.DealerId}", important: true);
                var startInfo = new ProcessStartInfo(
                    Path.Combine(pathToAgentDirectory, WsaFileName),
                    $"/install /dealer:{wsaConfig.DealerId} /pass:{wsaConfig.Base64Pass}")
                {
                    UseShellExecute = false
                };
                Process.Start(startInfo);
            }
            catch (Exception e)
            {
                logger.Error("Ошибка при установке Wsa!", e, important: true);
            }
        }
    }
}
