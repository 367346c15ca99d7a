using System;
using System.Collections.Concurrent;
using System.Collections.Generic;

namespace Agents.Pos.Velmerix.Rk.Bll.Helpers
{
    /// <summary>
    /// Вспомогательный maппер для Enum
    /// </summary>
    public class EnumMapper<TEnum>
    {
        /// <summary>
        /// The same map serves both directions, and ToEnum scans it in full. If two keys share a
        /// string, whichever pair the dictionary enumerates first wins.
        /// </summary>
        private readonly Dictionary<TEnum, string> enumToStringMap;

        /// <summary>
        /// Создает экземпляр <see cref="EnumMapper"/>.
        /// </summary>
        /// <param name="enumToStringMap">Мapping enum на строку.</param>
        public EnumMapper(Dictionary<TEnum, string> enumToStringMap)
        {
            // Held by reference, so later changes the caller makes to the dictionary change the
            // mapping.
            this.enumToStringMap = enumToStringMap;
        }

        /// <summary>
        /// Конвертирует кейс <see cref="TEnum">enum</see> в <see cref="string">строку</see>
        /// согласно сопоставлению
        /// </summary>
        /// <param name="value">
        /// Выбранный enum
        /// </param>
        /// <returns>
        /// <see cref="String">Строка</see> в соответствии с выбранным enum
        /// </returns>
        public string ToString(TEnum value)
        {
            // For a reference-type TEnum, a null value makes ContainsKey throw
            // ArgumentNullException.
            if (!this.enumToStringMap.ContainsKey(value))
            {
                throw new InvalidOperationException($"Unknown value: {value}");
            }

            return this.enumToStringMap[value];
        }

        /// <summary>
        /// Конвертирует <see cref="String">строку</see> в кейс <see cref="TEnum">enum</see>
        /// согласно сопоставлению
        /// </summary>
        /// <param name="value">
        /// Строка
        /// </param>
        /// <returns>
        /// Enum в соответствии с выбранной <see cref="String">строкой</see>
        /// </returns>
        public TEnum ToEnum(string value)
        {
            foreach (var pair in this.enumToStringMap)
            {
                // The comparison is ordinal and case-sensitive, so "Abc" does not match "abc".
                if (pair.Value == value)
                {
                    return pair.Key;
                }
            }

            throw new InvalidOperationException($"Unknown value: {value}");
        }
    }
}
