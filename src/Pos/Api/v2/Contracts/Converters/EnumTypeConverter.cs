/*
 * Converts between strings and values of the enum T by going through Json.NET with a camel-case
 * string-enum converter, so the text form of a value matches its JSON form. Enums opt in with the
 * TypeConverter attribute, as FlowType and PosMode do. The settings are built once for each T in
 * the static constructor and shared by every call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Pos.Api.v2.Contracts.Converters
{
    public sealed class EnumTypeConverter<T> : TypeConverter
    {
        private static readonly JsonSerializerSettings SerializerSettings;

        static EnumTypeConverter()
        {
            SerializerSettings = new JsonSerializerSettings
            {
                Converters = new List<JsonConverter>
                {
                    new StringEnumConverter
                    {
                        // Names are written camel-cased, e.g. FlowType.EarlyCheckin becomes
                        // earlyCheckin.
                        NamingStrategy = new CamelCaseNamingStrategy()
                    }
                }
            };
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (!(value is string sValue))
            {
                // Input that is not a string goes to the base converter, which throws
                // NotSupportedException.
                return base.ConvertFrom(context, culture, value);
            }
            // The plain string is first turned into a quoted JSON literal, e.g. earlyCheckin
            // becomes "earlyCheckin", so it can be deserialized as an enum token.
            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(sValue), SerializerSettings);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // The result is JSON text and so keeps its quote marks, e.g. "earlyCheckin" with
            // quotes, unlike the bare string that ConvertFrom reads.
            return JsonConvert.SerializeObject(value, SerializerSettings);
        }
    }
}
