using System;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.Settings
{
    /// <summary>
    /// Настройки организации, которые синхронизируются с BO и могут меняться
    /// </summary>
    public class ActualSettings
    {
        public static ActualSettings Default => new ActualSettings(
            Guid.NewGuid(),
            string.Empty,
            string.Empty,
            OrganizationMode.Hybrid,
            false,
            true,
            decimal.One,
            decimal.Zero,
            decimal.Zero,
            (int) TimeSpan.FromDays(1).TotalSeconds,
            false,
            false,
            false,
            false);

        public Guid ClientId { get; }
        public string BonusPaymentFooterTemplate { get; }
        public string FooterForUnknownUser { get; }
        public OrganizationMode Mode { get; }
        public bool AllowPayWithBonusesOnCashDiscount { get; }
        public bool AllowPaymentWithoutPhoto { get; }
        public decimal MaximumBonusPercent { get; }
        public decimal MinimumLocalPaymentBonusThreshold { get; }
        public decimal MinimumCashPayment { get; }
        public int GuestDataTtlSeconds { get; }
        public bool AllowLocalPayments { get; }
        public bool MultiFr { get; }
        public bool PushPaymentsByFpa { get; }
        public bool ShowUserLoyaltyWebPage { get; }

        public ActualSettings(
            Guid clientId,
            string bonusPaymentFooterTemplate,
            string footerForUnknownUser,
            OrganizationMode mode,
            bool allowPayWithBonusesOnCashDiscount,
            bool allowPaymentWithoutPhoto,
            decimal maximumBonusPercent,
            decimal minimumLocalPaymentBonusThreshold,
            decimal minimumCashPayment,
            int guestDataTtlSeconds,
            bool allowLocalPayments,
            bool multiFr,
            bool pushPaymentsByFpa,
            bool showUserLoyaltyWebPage)
        {
            ClientId = clientId;
            BonusPaymentFooterTemplate = bonusPaymentFooterTemplate;
            FooterForUnknownUser = footerForUnknownUser;
            Mode = mode;
            AllowPayWithBonusesOnCashDiscount = allowPayWithBonusesOnCashDiscount;
            AllowPaymentWithoutPhoto = allowPaymentWithoutPhoto;
            MaximumBonusPercent = maximumBonusPercent;
            MinimumLocalPaymentBonusThreshold = minimumLocalPaymentBonusThreshold;
            MinimumCashPayment = minimumCashPayment;
            GuestDataTtlSeconds = guestDataTtlSeconds;
            AllowLocalPayments = allowLocalPayments;
            MultiFr = multiFr;
            PushPaymentsByFpa = pushPaymentsByFpa;
            ShowUserLoyaltyWebPage = showUserLoyaltyWebPage;
        }
    }
}
