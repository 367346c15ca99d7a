/*
 * Fetches POS settings from the settings service and merges them into the terminal's current
 * settings. SyncSettings posts the list of wanted keys, receives a flat key-to-string dictionary
 * and logs it at trace level. It then builds a new ActualSettings in which each field takes the
 * server value when present and convertible, and otherwise keeps the current value. Instances are
 * made only through Create, which binds the HTTP client to the settings route.
 */
namespace Agents.Pos.Settings.ApiClient
{
    using System.Collections.Generic;
    using Agents.Pos.ApiClientBase;
    using Agents.Pos.Common;
    using Agents.Pos.Core.Settings;
    using NLog;
    using TinyClient;

    /// <summary>
    /// Client for synchronization settings
    /// </summary>
    public class SettingsApiClient : ISettingsApiClient
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private readonly IPosHttpClient client;

        /// <summary>
        /// Private, so the inner client is always the one Create builds with the v2 settings path.
        /// </summary>
        private SettingsApiClient(IPosHttpClient client)
        {
            this.client = client;
        }

        public static SettingsApiClient Create(ISessionKeyHolder sessionKeyHolder, string settingsApiUri, HttpClientSetup setup)
        {
            // The base address is settingsApiUri with "/api/pos/settings/v2" appended, so a
            // trailing slash on the given URI would produce a double slash.
            var innerClient = PosHttpClient.Create(sessionKeyHolder, settingsApiUri + "/api/pos/settings/v2", setup, false, "PosSettingsService");

            return new SettingsApiClient(innerClient);
        }

        /// <summary>
        /// Get settings from the server (footers, mode, bonus and payment limits, setting flags).
        /// </summary>
        /// <returns>Settings</returns>
        public SyncSettingsResult SyncSettings(SyncSettings currentSettings)
        {
            var actualSettings = this.GetSettingsFromPosSettings();
            var pName = JsonHelper.SerializeForHuman(actualSettings);
            this.logger.Trace("Settings from server: " + pName);
            // Only the changeable part of the current settings is passed on; its values become the
            // fallbacks for every key the server omits or sends in an unreadable form.
            return this.CreateSyncSettingsResult(actualSettings, currentSettings.СhangeableSettings);
        }

        /// <summary>
        /// These keys are serialized as the request body. Syncing a new setting needs a key here, a
        /// constant in SettingKey and a read in CreateSyncSettingsResult.
        /// </summary>
        private static IEnumerable<string> GetSettingsKeysToSync()
        {
            yield return SettingKey.BonusPaymentFooterTemplate;
            yield return SettingKey.FooterForUnknownUser;
            yield return SettingKey.OrganizationMode;
            yield return SettingKey.AllowPayWithBonusesOnCashDiscount;
            yield return SettingKey.AllowPaymentWithoutPhoto;
            yield return SettingKey.MaximumBonusPercent;
            yield return SettingKey.MinimumLocalPaymentBonusThreshold;
            yield return SettingKey.MinimumCashPayment;
            yield return SettingKey.GuestDataTtlSeconds;
            yield return SettingKey.AllowLocalPayments;
            yield return SettingKey.MultiFr;
            yield return SettingKey.PushPaymentsByFpa;
            yield return SettingKey.ShowUserLoyaltyWebPage;
            yield return SettingKey.LastFullSyncTimestamp;
        }

        private Dictionary<string, string> GetSettingsFromPosSettings()
        {
            var jsonContent = JsonContent.CreateForObject(GetSettingsKeysToSync());

            // The request has an empty path, so it targets the base address set in Create.
            var request = HttpClientRequest.CreatePost(string.Empty);
            request.SetContent(jsonContent);
            // Transport or deserialization errors are not caught here and propagate out of
            // SyncSettings, unlike per-key conversion errors, which fall back to defaults.
            return client.SendWithSessionKey(request, 3).GetJsonObject<Dictionary<string, string>>();
        }

        private SyncSettingsResult CreateSyncSettingsResult(Dictionary<string, string> valueForKey, ActualSettings currentSettings)
        {
            // ClientId is copied unchanged because it is not a synced key. Every other argument
            // pairs a server key with the current value as fallback; for example, a response
            // without MaximumBonusPercent keeps the existing percent.
            var result = new ActualSettings(
                currentSettings.ClientId,
                valueForKey.GetString(SettingKey.BonusPaymentFooterTemplate, currentSettings.BonusPaymentFooterTemplate),
                valueForKey.GetString(SettingKey.FooterForUnknownUser, currentSettings.FooterForUnknownUser),
                valueForKey.GetMode(SettingKey.OrganizationMode, currentSettings.Mode),
                valueForKey.GetBool(SettingKey.AllowPayWithBonusesOnCashDiscount, currentSettings.AllowPayWithBonusesOnCashDiscount),
                valueForKey.GetBool(SettingKey.AllowPaymentWithoutPhoto, currentSettings.AllowPaymentWithoutPhoto),
                valueForKey.GetDecimal(SettingKey.MaximumBonusPercent, currentSettings.MaximumBonusPercent),
                valueForKey.GetDecimal(SettingKey.MinimumLocalPaymentBonusThreshold, currentSettings.MinimumLocalPaymentBonusThreshold),
                valueForKey.GetDecimal(SettingKey.MinimumCashPayment, currentSettings.MinimumCashPayment),
                valueForKey.GetInt(SettingKey.GuestDataTtlSeconds, currentSettings.GuestDataTtlSeconds),
                valueForKey.GetBool(SettingKey.AllowLocalPayments, currentSettings.AllowLocalPayments),
                valueForKey.GetBool(SettingKey.MultiFr, currentSettings.MultiFr),
                valueForKey.GetBool(SettingKey.PushPaymentsByFpa, currentSettings.PushPaymentsByFpa),
                valueForKey.GetBool(SettingKey.ShowUserLoyaltyWebPage, currentSettings.ShowUserLoyaltyWebPage));

            return new SyncSettingsResult(result);
        }
    }
}
