using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Core.CommandExcutionResultModel;
using Agents.Valvatix.Module.CommandHandlers.AutoUpdate;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Helpers;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.Enum;
using Agents.Valvatix.Module.StartupSettings;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    /// <summary>
    /// Получение списка сущностей с информацией о файлах. Разбивка  на части. По необходимости создание папок.
    /// </summary>
    public class AllFileChunkListCommandHandler : ICommandHandler
    {
        public const string Name = "RequestAllFileChunkList";
        private AutoUpdateInfo autoUpdateInfo;
        private readonly ILogger logger = Logger.Current;

        public CommandExecutionResult Execute(string args, AgentContext context, Guid commandId, string state = default(string))
        {
            try
            {
                var completeFilesInformation = JsonConvert.DeserializeObject<List<CompleteFileInformation>>(args);               
                logger.Info($"Receive in {nameof(AllFileChunkListCommandHandler)} total files: {completeFilesInformation.Count}", important: true);

                var fileListWhichNeedUpdate = new List<CompleteFileInformation>();

                foreach (var completeInformationFile in completeFilesInformation)
                {
                    autoUpdateInfo = 
                        new AutoUpdateInfo(completeInformationFile.FileVersionId, completeInformationFile.SoftwareType, context.Settings.LauncherParameters.AppDataPath);
                    var calculator = new FileHashCalculator();
                    
                    if (FileExist())
                    {
                        UpdateFileName();

                        fileListWhichNeedUpdate.Add(calculator.TryFindHashDiff(completeInformationFile, autoUpdateInfo.FullPathToTempFile));
                    }                                       
                    else if (!FilesAndDirectoriesExists())
                    {
                        CreateDirectoriesAndFile(completeInformationFile);
                        fileListWhichNeedUpdate.Add(completeInformationFile);            
                    }
                    else
                    {
                        fileListWhichNeedUpdate.Add(calculator.TryFindHashDiff(completeInformationFile, autoUpdateInfo.FullPathToTempFile));
                    }
                }

                context.Api.GetListOfAllFileChunks(fileListWhichNeedUpdate);
                
                return CommandExecutionResult.CreateDone();
            }
            catch (Exception e)
            {
                logger.Error(e, important:true);
                return CommandExecutionResult.CreateFailed(e);
            }
        }

        private void CreateDirectoriesAndFile(CompleteFileInformation completeFileInformation)
        {
            CreateDirectory(autoUpdateInfo.PathToDownloadDirectory);
            CreateDirectory(autoUpdateInfo.PathToAgentDirectory);

            CreateEmptyFile(completeFileInformation.FileVersionTotalSumm);
        }

        private void UpdateFileName()
        {
            File.Move(autoUpdateInfo.FullPathToFile, autoUpdateInfo.FullPathToTempFile);
        }

        private bool FilesAndDirectoriesExists()
        {
            return TempFileExists() && ConcreteAgentDirectoryExists();
        }

        private bool FileExist()
        {
            return File.Exists(autoUpdateInfo.FullPathToFile);
        }

        private bool TempFileExists()
        {
            return File.Exists(autoUpdateInfo.FullPathToTempFile);
        }

        private bool ConcreteAgentDirectoryExists()
        {
            return Directory.Exists(autoUpdateInfo.PathToAgentDirectory);
        }

        private void CreateDirectory(string path)
        {
            Directory.CreateDirectory(path);
        }

        private void CreateEmptyFile(int fullBytesLength)
        {
            using (var fileStream = new FileStream(autoUpdateInfo.FullPathToTempFile, FileMode.OpenOrCreate))
            {
                fileStream.SetLength(fullBytesLength);
            }

            logger.Info("Create temp file " + autoUpdateInfo.FullPathToTempFile, important:true);
        }
    }    
}
