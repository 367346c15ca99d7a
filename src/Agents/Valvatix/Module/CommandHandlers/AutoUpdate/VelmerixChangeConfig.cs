using Agents.Valvatix.Module.Logging;
using Agents.Valvatix.Module.StartupSettings;
using System;
using System.IO;
using Agents.Valvatix.Module.Interfaces;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    /// <summary>
    /// ChangeConfig Отправляет параметры установленные на сервере
    /// ReplaceConfigInstall Полностью заменяет файл config файл, для VELMERIX сборки     
    /// </summary>
    public abstract class VelmerixChangeConfig
    {
        protected abstract string ChangeConfig(string json, VelmerixSettings velmerixSettings);

        private AutoUpdateInfo AutoUpdateInfo { get; set; }
        private string PathToJson { get; set; }
        protected ILogger Logger = Logging.Logger.Current;

        public virtual string ReadJson()
        {
            var typeConfig = "VelmerixAppSettings.json";
            PathToJson = Path.Combine(AutoUpdateInfo.PathToAgentDirectory, typeConfig);

            if (!File.Exists(PathToJson))
            {
                throw new FileNotFoundException("Не могу найти " + PathToJson);
            }
            return File.ReadAllText(PathToJson);
        }
        public virtual void SaveJson(string modifiedConfig)
        {
            if(string.IsNullOrWhiteSpace(modifiedConfig))
                throw new ArgumentNullException(nameof(modifiedConfig));

            File.WriteAllText(PathToJson, modifiedConfig);
        }

        public void ModifyAndSaveJson(AutoUpdateInfo autoUpdateInfo, VelmerixSettings velmerixSettings)
        {
            this.AutoUpdateInfo = autoUpdateInfo; 
            var config = ReadJson();
            var modifiedConfig = ChangeConfig(config, velmerixSettings);
            SaveJson(modifiedConfig);
        }       
    }
}
