using System;

namespace Agents.Valvatix.Module.StartupSettings
{
    public class LauncherParameters
    {
        /// <summary>
        /// Both arguments are required: a blank path throws ArgumentException, and null settings
        /// throw ArgumentNullException.
        /// </summary>
        public LauncherParameters(string appDataPath, VelmerixSettings velmerixSettings)
        {
            if (string.IsNullOrWhiteSpace(appDataPath))
            {
                throw new ArgumentException(nameof(appDataPath));
            }

            if (velmerixSettings == null)
            {
                throw new ArgumentNullException(nameof(velmerixSettings));
            }

            AppDataPath = appDataPath;
            VelmerixSettings = velmerixSettings;
        }

        public string AppDataPath { get; }

        public VelmerixSettings VelmerixSettings { get; }
    }
}
