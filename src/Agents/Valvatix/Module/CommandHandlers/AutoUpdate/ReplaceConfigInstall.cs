using System;
using Agents.Valvatix.Module.StartupSettings;

namespace Agents.Valvatix.Module.CommandHandlers.AutoUpdate
{
    /// <summary>
    /// ReplaceConfigInstall Полностью заменяет файл config файл, для VELMERIX сборки
    /// </summary>
    public class ReplaceConfigInstall: VelmerixChangeConfig
    {
        protected override string ChangeConfig(string json, VelmerixSettings velmerixSettings)
        {
            if (string.IsNullOrWhiteSpace(json))
            {
                throw new ArgumentException(nameof(json));
            }

            return ((VelmerixJsonSettings)velmerixSettings).SettingsJson;
        }
    }
}
