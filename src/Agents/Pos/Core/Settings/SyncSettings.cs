/*
 * Pairs the settings that may be changed with the read-only ones; the constructor rejects null for
 * either part with ArgumentNullException, so both properties are always set.
 */
using System;

namespace Agents.Pos.Core.Settings
{
    public class SyncSettings
    {
        public ActualSettings СhangeableSettings { get; }
        public SyncReadonlySettings ReadonlySettingsSettings { get; }

        public SyncSettings(
            ActualSettings сhangeableSettings, 
            SyncReadonlySettings readonlySettingsSettings)
        {
            СhangeableSettings = сhangeableSettings ?? throw new ArgumentNullException(nameof(сhangeableSettings));
            ReadonlySettingsSettings = readonlySettingsSettings ?? throw new ArgumentNullException(nameof(readonlySettingsSettings));
        }
    }
}
