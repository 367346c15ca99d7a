using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Agents.Valvatix.Module.StartupSettings;
using Newtonsoft.Json;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.Dto;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class VelmerixInstall: IInstallFile
    {
        private static readonly ILogger Logger = Logging.Logger.Current;
        
        public void Install(AutoUpdateInfo autoUpdateInfo, AgentSettings agentSettings)
        {
            
            var velmerixSettings = agentSettings.LauncherParameters.VelmerixSettings;

            switch (velmerixSettings)
            {
                case VelmerixJsonSettings jsonSettings:
                {
                    var changeConfigInstall = new ReplaceConfigInstall();
                    changeConfigInstall.ModifyAndSaveJson(autoUpdateInfo, jsonSettings);
                    break;
                }
                case VelmerixRestaurantId restaurantId:
                {
                    var changeConfigInstall = new ChangeConfigInstall();
                    changeConfigInstall.ModifyAndSaveJson(autoUpdateInfo, restaurantId);
                    break;
                }
            }
            
            
            InstallAsService(autoUpdateInfo.PathToAgentDirectory);
        }
        /// <summary>
        /// Установка ахента ркипера как Windows Службу. 
        /// </summary>
        private static void InstallAsService(string pathToAgentDirectory)
        {
            if(string.IsNullOrWhiteSpace(pathToAgentDirectory))
                throw new ArgumentException(pathToAgentDirectory);

            var pathBat = Path.Combine(pathToAgentDirectory, "setService.bat");
            if (!File.Exists(pathBat))
            {
                throw new FileNotFoundException("Не могу найти setService.bat по пути: " + pathBat);
            }

            Logger.Info("Find "+pathBat+", i will install it and reboted, it's ok!", important:true);

            var p = new Process
            {
                StartInfo = new ProcessStartInfo
                {
                    FileName = pathBat,
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    CreateNoWindow = true
                }
            };

            p.Start();

            var output = new StringBuilder();
            while(!p.StandardOutput.EndOfStream)
                output.AppendLine(p.StandardOutput.ReadLine());

            Logger.Info("Bat output: " + Environment.NewLine + output, important:true);
        }
    }
}
