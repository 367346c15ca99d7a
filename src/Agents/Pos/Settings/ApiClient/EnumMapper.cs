/*
 * Converts enum values to fixed strings and back using one caller-supplied dictionary. The forward
 * lookup is an exact key match. The reverse lookup scans every pair and compares both strings
 * upper-cased. Either direction throws InvalidOperationException when nothing matches.
 */
namespace Agents.Pos.Settings.ApiClient
{
    using System;
    using System.Collections.Generic;

    internal class EnumMapper<TEnum>
    {
        private readonly Dictionary<TEnum, string> enumToStringMap;

        public EnumMapper(Dictionary<TEnum, string> enumToStringMap)
        {
            this.enumToStringMap = enumToStringMap;
        }

        public string ToStringValue(TEnum value)
        {
            if (!this.enumToStringMap.ContainsKey(value))
            {
                throw new InvalidOperationException("Unknown value: " + value);
            }

            return this.enumToStringMap[value];
        }

        public TEnum ToEnum(string value)
        {
            foreach (var pair in this.enumToStringMap)
            {
                // Case-insensitive match, so "hybrid" and "HYBRID" both return the key mapped to
                // "Hybrid"; a null value throws NullReferenceException here.
                if (pair.Value.ToUpper() == value.ToUpper())
                {
                    return pair.Key;
                }
            }
            throw new InvalidOperationException("Unknown value: " + value);
        }
    }
}
