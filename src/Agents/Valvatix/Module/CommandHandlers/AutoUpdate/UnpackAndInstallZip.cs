using System;
using System.IO.Compression;
using System.Linq;
using Agents.Valvatix.Module.Core;
using Agents.Valvatix.Module.Dto;
using Agents.Valvatix.Module.Enum;
using Agents.Valvatix.Module.Interfaces;
using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.StartupSettings;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    public class UnpackAndInstallZip
    {
        private AutoUpdateInfo autoUpdateInfo;
        private AgentSettings agentSettings;
        private readonly ILogger Logger = Logging.Logger.Current;

        public UnpackAndInstallZip(AutoUpdateInfo autoUpdateInfo, AgentSettings agentSettings)
        {
            if(autoUpdateInfo == null)
                throw new ArgumentNullException(nameof(autoUpdateInfo));
            if(agentSettings == null)
                throw new ArgumentNullException(nameof(agentSettings));

            this.autoUpdateInfo = autoUpdateInfo;
            this.agentSettings = agentSettings;
        }
        
        public void RunInstallerAndSendMessage(SoftwareType softwareType, AgentContext context)
        {
            UnpackZip();

            var installation = new Installation(autoUpdateInfo, agentSettings);
            switch (softwareType)
            {
                case SoftwareType.Wsa:
                {
                    installation.InstallFile = new WsaInstall();
                    break;
                }
                case SoftwareType.Velmerix:
                {
                    installation.InstallFile = new VelmerixInstall();
                    break;
                }
                case SoftwareType.Farcards:
                {
                    installation.InstallFile = new FarcardsInstall();
                    break;
                }
                default: throw new ArgumentOutOfRangeException(nameof(softwareType), softwareType, null);
            }
            installation.Run();
          
            context.Api.InstallFileOperation("File " + autoUpdateInfo.FileName + " installed");
        }

        /// <summary>
        /// Создали папку -> достали archive -> есть ли файлы(если нет - похуй) -> если да, есть ли те же самые файлы в текущей папке (если есть - похуй).
        /// </summary>
        private void UnpackZip()
        {
            try
            {
                if (IsFirstFileInZipExistInCurrentPath())
                    return;

                ZipFile.ExtractToDirectory(autoUpdateInfo.FullPathToFile, autoUpdateInfo.PathToAgentDirectory);
                Logger.Info("Extracted zip to " + autoUpdateInfo.PathToAgentDirectory);
            }
            catch (Exception e)
            {
                Logger.Error("Error on extracting zip archive: " + autoUpdateInfo.FileName + ". ", e, important:true);
                throw;
            }
        }

        private bool IsFirstFileInZipExistInCurrentPath()
        {
            using (var archive = ZipFile.OpenRead(autoUpdateInfo.FullPathToFile))
            {
                if (archive.Entries.Count == 0)
                {
                    throw new ArgumentException("No files in zip");
                }

                var fileNameOfFirstFile = archive.Entries.First().FullName;
                var pathToFirstFile = System.IO.Path.Combine(autoUpdateInfo.PathToAgentDirectory, fileNameOfFirstFile);

                if (!System.IO.File.Exists(pathToFirstFile) && !System.IO.Directory.Exists(pathToFirstFile))
                    return false;

                Logger.Info("Found file " + fileNameOfFirstFile + " in " + pathToFirstFile + ". I will not unpack the archive.", important:true);
                return true;
            }
        }
    }
}
