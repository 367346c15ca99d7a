/*
 * Sends the current settings to the server and returns the synchronized result.
 */
namespace Agents.Pos.Core.Settings
{
    public interface ISettingsApiClient
    {
        SyncSettingsResult SyncSettings(SyncSettings currentSettings);
    }
}
