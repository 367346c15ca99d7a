using System;

using Agents.Pos.Velmerix.Rk.Bll.DataProvider;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Dto.FarCards;

namespace Agents.Pos.Velmerix.Rk.Bll.Helpers
{
    /// <summary>
    /// Содержит вспомогательный функционал для работы с настройками бонусов как скидки.
    /// </summary>
    public static class BonusAsDiscountHelper
    {
        /// <summary>
        /// Both fields stay null until Init runs, and every member except Init reads them, so a
        /// call before Init throws NullReferenceException.
        /// </summary>
        private static IBonusAsDiscountSettingProvider cashserverSettingsProvider;
        private static BonusAsDiscountInfo bonusAsDiscountInfo;

        /// <summary>
        /// Инициализация провайдера настроек, и параметров бонусов как скидки.
        /// </summary>
        /// <param name="provider">Провайдер настроek, берующий настройки с cashserver.</param>
        /// <param name="bonusAsDiscount">Настройки из конфигурационного файла.</param>
        public static void Init(IBonusAsDiscountSettingProvider provider, BonusAsDiscountInfo bonusAsDiscount)
        {
            // A later call replaces both values for all callers, with no locking.
            cashserverSettingsProvider = provider;
            bonusAsDiscountInfo = bonusAsDiscount;
        }

        /// <summary>
        /// Является ли скидка - "Бонусы FF"?
        /// </summary>
        /// <param name="guid">Guid типа скидки.</param>
        /// <returns><c>true</c> если передан "Бонусы FF".</returns>
        public static bool IsBonusAsDiscountFastFood(Guid guid)
        {
            // The guid is compared first, so the provider's Get is called only when the guid
            // matches.
            return bonusAsDiscountInfo.DiscountForBonusFastFood.Guid == guid && cashserverSettingsProvider.Get().EnabledForFf;
        }

        /// <summary>
        /// Является ли скидка - "Бонусы TS"?
        /// </summary>
        /// <param name="guid">Guid типа скидки.</param>
        /// <returns><c>true</c> если передан "Бонусы TS".</returns>
        public static bool IsBonusAsDiscountTableService(Guid guid)
        {
            return bonusAsDiscountInfo.DiscountForBonusTableService.Guid == guid && cashserverSettingsProvider.Get().EnabledForTs;
        }

        /// <summary>
        /// Является ли скидка - "Бонусы TS2Fr"?
        /// </summary>
        /// <param name="guid">Guid типа скидки.</param>
        /// <returns><c>true</c> если передан "Бонусы TS2Fr".</returns>
        public static bool IsBonusAsDiscountTableService2Fr(Guid guid)
        {
            return bonusAsDiscountInfo.DiscountForBonusTableService2.Guid == guid && cashserverSettingsProvider.Get().EnabledForTs2Fr;
        }

        /// <summary>
        /// Является ли скидка - "Бонусы"?
        /// </summary>
        /// <param name="guid">Guid типа скидки.</param>
        /// <returns><c>true</c> если передан тип "Бонусы".</returns>
        public static bool IsBonusAsDiscount(Guid guid)
        {
            // Each check may call Get again, so one call can query the provider up to three times.
            return BonusAsDiscountHelper.IsBonusAsDiscountFastFood(guid) ||
                BonusAsDiscountHelper.IsBonusAsDiscountTableService(guid) ||
                BonusAsDiscountHelper.IsBonusAsDiscountTableService2Fr(guid);
        }

        /// <summary>
        /// Является ли скидка - "Бонусы"?
        /// </summary>
        /// <param name="discount">Скидка.</param>
        /// <returns><c>true</c> если скидка "Бонусы".</returns>
        public static bool IsBonusAsDiscount(this Discount discount)
        {
            Guid discountGuid;
            // Only a braced "B" Id matches. Any other guid form, or a null Id, returns false
            // without reading the settings.
            return Guid.TryParseExact(discount.Id, "B", out discountGuid) && IsBonusAsDiscount(discountGuid);
        }

        /// <summary>
        /// Включен ли функционал "Бонусы как скидка" на кассе для функции "Фастфуд"?
        /// </summary>
        /// <returns><c>true</c> если включен.</returns>
        public static bool BonusAsDiscountEnabledForFfCurrency()
        {
            // Read from the provider on every call rather than cached here.
            return cashserverSettingsProvider.Get().EnabledForFf;
        }

        /// <summary>
        /// Включен ли функционал "Бонусы как скидка" на кассе для функции "Обслуживание за столиком"?
        /// </summary>
        /// <returns><c>true</c> если включен.</returns>
        public static bool BonusAsDiscountEnabledForTsCurrencies()
        {
            var cashserverSettings = cashserverSettingsProvider.Get();
            // True if either table-service kind is enabled.
            return cashserverSettings.EnabledForTs || cashserverSettings.EnabledForTs2Fr;
        }

        /// <summary>
        /// Гетер идентификатора скидки "Бонусы как скидка" для типа "Фастфуд".
        /// </summary>
        /// <returns>Идентификатор скидки.</returns>
        public static int GetDiscountCodeForFf()
        { 
            // Ignores EnabledForFf and returns the configured code even when the feature is off.
            return bonusAsDiscountInfo.DiscountForBonusFastFood.Code;
        }
    }
}
