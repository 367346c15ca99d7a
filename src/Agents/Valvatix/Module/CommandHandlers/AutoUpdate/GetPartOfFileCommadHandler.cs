using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.StartupSettings;
using Agents.Valvatix.Module.Helpers;
using Agents.Valvatix.Module.Logging;
using Newtonsoft.Json;
using System;
using System.IO;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class GetPartOfFileCommandHandler: ICommandHandler
    {
        public const string Name = "GetPartOfFile";
        private readonly ILogger logger = Logger.Current;
        private AutoUpdateInfo autoUpdateInfo;

        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            try
            {
                var uploadFileArguments = InitializeUploadFileArguments(args, context);

                var incomingFileEntity = context.Api.DownloadPortionFile(uploadFileArguments);

                PasteIntoFile(incomingFileEntity);
                
                return CommandExecutionResult.CreateDone();
            }
            catch (Exception e)
            {
                logger.Error(e, important:true);
                return CommandExecutionResult.CreateFailed(e);
            }
        }

        private UploadFileArguments InitializeUploadFileArguments(string args, AgentContext context)
        {
            var downloadFileArgs = JsonConvert.DeserializeObject<FilePortionToDownload>(args);
            autoUpdateInfo = 
                new AutoUpdateInfo(downloadFileArgs.FileVersionId, downloadFileArgs.SoftwareType, context.Settings.LauncherParameters.AppDataPath);
            return ConverterHelper.InitializeUploadFileArguments(downloadFileArgs);
        }

        private void PasteIntoFile(IncomingFileEntity incomingFileEntity)
        {
            logger.Info($"Portions start:{incomingFileEntity.FilePortionStart} end:{incomingFileEntity.FilePortionEnd} ", important:true);
                  
            using (var fileStream = new FileStream(autoUpdateInfo.FullPathToTempFile, FileMode.Open))
            {
                fileStream.Position = incomingFileEntity.FilePortionStart;
  
                fileStream.Write(incomingFileEntity.FileData, 0, incomingFileEntity.FileData.Length);
            }
        } 
    }       
}
