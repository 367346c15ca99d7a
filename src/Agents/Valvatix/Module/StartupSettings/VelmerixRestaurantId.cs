using System;
using System.Collections.Generic;

namespace Agents.Valvatix.Module.StartupSettings
{
    public class VelmerixRestaurantId : VelmerixSettings
    {
        public VelmerixRestaurantId(KeyValuePair<string, string> rkeeperRestaurantId)
        {
            // Only Value is checked; a null or blank Key is accepted.
            if (string.IsNullOrWhiteSpace(rkeeperRestaurantId.Value))
            {
                throw new ArgumentNullException(nameof(rkeeperRestaurantId));
            }

            RkeeperRestaurantId = rkeeperRestaurantId;
        }

        public KeyValuePair<string, string> RkeeperRestaurantId { get; }
    }

    /// <summary>
    /// Empty base type; the subclasses carry either a restaurant id pair or a raw JSON settings
    /// string.
    /// </summary>
    public class VelmerixSettings
    {
    }

    public class VelmerixJsonSettings : VelmerixSettings
    {
        public VelmerixJsonSettings(string settingsJson)
        {
            if (string.IsNullOrWhiteSpace(settingsJson))
            {
                throw new ArgumentException(nameof(settingsJson));
            }

            SettingsJson = settingsJson;
        }

        public string SettingsJson { get; }
    }
}
