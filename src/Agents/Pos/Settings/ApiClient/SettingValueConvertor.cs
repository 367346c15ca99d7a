/*
 * Extension methods that read one typed value from a flat string-to-string settings dictionary,
 * falling back to a default the caller gives. Each public Get method pairs the key with a
 * converter delegate and hands both to GetSetting. GetSetting returns the default when the key is
 * absent, and also when the converter throws, in which case it logs the failure. Numbers and dates
 * are parsed with the invariant culture. Booleans accept true, false, 1 or 0 in any letter case,
 * and organization mode is matched by name through an EnumMapper.
 */
namespace Agents.Pos.Settings.ApiClient
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using Agents.Pos.Core.ValueObjects;
    using NLog;

    internal static class SettingValueConvertor
    {
        private static readonly ILogger logger = LogManager.GetCurrentClassLogger();

        private static readonly CultureInfo InvariantCulture = CultureInfo.InvariantCulture;

        /// <summary>
        /// Only these three mode names can be parsed; any other string makes ToEnum throw, so
        /// GetMode falls back to its default.
        /// </summary>
        private static readonly EnumMapper<OrganizationMode> mapperOrganizationMode = new EnumMapper<OrganizationMode>(
            new Dictionary<OrganizationMode, string>
            {
                { OrganizationMode.Hybrid, "Hybrid" },
                { OrganizationMode.OnlineOnly, "OnlineOnly" },
                { OrganizationMode.LocalOnly, "LocalOnly" },
            });

        public static bool GetBool(this Dictionary<string, string> settingsResponse, string settingKey, bool defaultValue)
        {
            return GetSetting(settingsResponse, settingKey, defaultValue, IsTrueOrFalse);
        }

        public static decimal GetDecimal(this Dictionary<string, string> settingsResponse, string settingKey, decimal defaultValue)
        {
            return GetSetting(settingsResponse, settingKey, defaultValue, ConvertToDecimal);
        }

        private static readonly Func<string, string> ConvertToString = (str) => str;

        /// <summary>
        /// The invariant culture means a server value "12.5" parses as 12.5 even on a machine whose
        /// regional settings use a comma as the decimal separator.
        /// </summary>
        private static readonly Func<string, decimal> ConvertToDecimal = (str) => decimal.Parse(str, InvariantCulture);

        private static readonly Func<string, int> ConvertToInt = (str) => int.Parse(str, InvariantCulture);

        /// <summary>
        /// An empty or null string becomes null rather than an error, so a key that is present but
        /// empty overrides the default with null.
        /// </summary>
        private static readonly Func<string, DateTime?> ConvertToNullableDateTime = (str) =>
            {
                if (string.IsNullOrEmpty(str))
                {
                    return null;
                }

                return DateTime.Parse(str, InvariantCulture);
            };

        private static readonly Func<string, OrganizationMode> ConvertToOrganizationMode = (str) =>
            mapperOrganizationMode.ToEnum(str);

        /// <summary>
        /// Вернуть значение из конфигурации. Например: int ttl = res.GetInt("GuestDataTtlSeconds", 0).
        /// Если параметр отсутствует или не удалось его преобразовать, возвращается значение по умолчанию.
        /// </summary>
        /// <typeparam name="T"> Тип значения. </typeparam>
        /// <param name="settingsResponse">Сущность конфигурации.</param>
        /// <param name="settingKey">Имя параметра конфигурации.</param>
        /// <param name="defaultValue">Значение параметра по умолчанию. </param>
        /// <param name="convertFunc"> Функция конвертирования. </param>
        /// <returns>Значение из конфигурации, либо defaultValue.</returns>
        private static T GetSetting<T>(this Dictionary<string, string> settingsResponse, string settingKey, T defaultValue, Func<string, T> convertFunc)
        {
            // A missing key is silent; only keys that are present but whose values fail to convert
            // are logged.
            if (!settingsResponse.ContainsKey(settingKey))
            {
                return defaultValue;
            }

            var str = settingsResponse[settingKey];
            try
            {
                // Every exception thrown by the converter is caught below, including one caused by
                // a null value reaching a parser, so a bad value degrades to the default instead
                // of failing the caller.
                return convertFunc(str);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Error on converting setting '" + settingKey + "' with value: '" + str + "'");
                return defaultValue;
            }
        }

        private static bool IsTrueOrFalse(string value)
        {
            // Example: "TRUE" and "1" give true and "0" gives false, while "yes" or "" throw
            // FormatException, which GetSetting turns into the default.
            switch (value.ToLowerInvariant())
            {
                case "true":
                case "1":
                    return true;
                case "false":
                case "0":
                    return false;
                default:
                    throw new FormatException("String " + value + " was not recognized as a valid boolean");
            }
        }

        public static int GetInt(this Dictionary<string, string> settingsResponse, string settingKey, int defaultValue)
        {
            return GetSetting(settingsResponse, settingKey, defaultValue, ConvertToInt);
        }

        public static DateTime? GetNullableDateTime(this Dictionary<string, string> settingsResponse, string settingKey, DateTime? defaultValue)
        {
            return GetSetting(settingsResponse, settingKey, defaultValue, ConvertToNullableDateTime);
        }

        public static OrganizationMode GetMode(this Dictionary<string, string> settingsResponse, string settingKey, OrganizationMode defaultValue)
        {
            return GetSetting(settingsResponse, settingKey, defaultValue, ConvertToOrganizationMode);
        }

        /// <summary>
        /// Identity conversion: a present key returns its value as is, even when that value is null
        /// or empty, instead of the default.
        /// </summary>
        public static string GetString(this Dictionary<string, string> settingsResponse, string settingKey, string defaultValue)
        {
            return GetSetting(settingsResponse, settingKey, defaultValue, ConvertToString);
        }
    }
}
