/*
 * Carries the resulting ActualSettings; the constructor throws ArgumentNullException on null, so
 * the property is never null.
 */
using System;

namespace Agents.Pos.Core.Settings
{
    public class SyncSettingsResult
    {
        public ActualSettings ActualSettings { get;  }

        public SyncSettingsResult(
            ActualSettings actualSettings)
        {
            ActualSettings = actualSettings ?? throw new ArgumentNullException(nameof(actualSettings));
        }
    }
}
