/*
 * Names of the settings keys exchanged with the settings service, used both for the requested key
 * list and for lookups in the response dictionary.
 */
namespace Agents.Pos.Settings.ApiClient
{
    /// <summary>
    /// Keys of the POS settings.
    /// </summary>
    internal static class SettingKey
    {
        public const string BonusPaymentFooterTemplate = "BonusPaymentFooterTemplate";

        public const string FooterForUnknownUser = "FooterForUnknownUser";

        /// <summary>
        /// The wire name is "Mode" rather than the constant's own name, so the server response must
        /// carry the organization mode under "Mode".
        /// </summary>
        public const string OrganizationMode = "Mode";

        public const string AllowPayWithBonusesOnCashDiscount = "AllowPayWithBonusesOnCashDiscount";

        public const string AllowPaymentWithoutPhoto = "AllowPaymentWithoutPhoto";

        public const string MaximumBonusPercent = "MaximumBonusPercent";

        public const string MinimumLocalPaymentBonusThreshold = "MinimumLocalPaymentBonusThreshold";

        public const string MinimumCashPayment = "MinimumCashPayment";

        public const string GuestDataTtlSeconds = "GuestDataTtlSeconds";

        public const string LastFullSyncTimestamp = "LastFullSyncTimestamp";

        public const string AllowLocalPayments = "AllowLocalPayments";

        public const string MultiFr = "MultiFr";

        public const string PushPaymentsByFpa = "PushPaymentsByFpa";

        public const string ShowUserLoyaltyWebPage = "ShowUserLoyaltyWebPage";
    }
}
