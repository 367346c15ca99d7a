using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.StartupSettings;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class InstallFileCommandHandler: ICommandHandler
    {
        public const string Name = "InstallFile";
        private readonly ILogger logger = Logger.Current;
        private AutoUpdateInfo autoUpdateInfo;

        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            try
            {
                var request = JsonConvert.DeserializeObject<InstallFileEntity>(args);
                autoUpdateInfo = new AutoUpdateInfo(request.FileName, request.SoftwareType, context.Settings.LauncherParameters.AppDataPath);

                UpdateFileName();

                var unpackAndInstall = new UnpackAndInstallZip(autoUpdateInfo, context.Settings);
                unpackAndInstall.RunInstallerAndSendMessage(request.SoftwareType, context);

                return CommandExecutionResult.CreateDone("Распаковал и установил Zip");
            }
            catch (Exception e)
            {
                logger.Error(e);
                return CommandExecutionResult.CreateFailed(e);
            }
        }

        private void UpdateFileName()
        {
            if(File.Exists(autoUpdateInfo.FullPathToFile))
                return;

            File.Move(autoUpdateInfo.FullPathToTempFile, autoUpdateInfo.FullPathToTempFile.Replace("~temp", ""));
            logger.Info("Change file name, remove ~temp " + autoUpdateInfo.FullPathToTempFile);
        }
    }
}
