/*
 * Converts objects to and from JSON through one shared settings object, so dates, nulls and enums
 * are formatted alike in every call. Each call builds a fresh serializer from those settings over
 * a stream, string reader or string writer.
 */
namespace Module.Pos.HttpClient
{
    using System.IO;
    using System.Text;
    using System.Collections.Generic;

    using global::Newtonsoft.Json;
    using Newtonsoft.Json.Converters;
    using global::Newtonsoft.Json.Serialization;

    public static class JsonHelper
    {
        /// <summary>
        /// Uppercase F digits drop trailing zeros, so half a second prints as .5, and K appends the
        /// offset, or Z for UTC values.
        /// </summary>
        public const string DateTimeFormatString = "yyyy-MM-ddTHH:mm:ss.FFFFFFFK";

        /// <summary>
        /// Null properties are left out when writing, and enums are written as camel-cased names
        /// rather than numbers.
        /// </summary>
        static readonly JsonSerializerSettings SerializerSettings = new JsonSerializerSettings()
        {
            DateFormatHandling = DateFormatHandling.IsoDateFormat,
            DateFormatString = DateTimeFormatString,
            NullValueHandling = NullValueHandling.Ignore,
            Converters = new List<JsonConverter>() { new StringEnumConverter() { NamingStrategy = new CamelCaseNamingStrategy() } },
        };

        public static T Deserialize<T>(Stream stream)
        {
            // Disposing this reader also closes the caller's stream, so the stream cannot be read
            // again afterward.
            using (var sr = new StreamReader(stream, Encoding.UTF8))
            using (var jsonReader = new JsonTextReader(sr))
            {
                return JsonSerializer.Create(SerializerSettings).Deserialize<T>(jsonReader);
            }
        }

        public static string Serialize(object value)
        {
            using (var sw = new StringWriter())
            using (var jsonWriter = new JsonTextWriter(sw))
            {
                JsonSerializer.Create(SerializerSettings).Serialize(jsonWriter, value);
                return sw.ToString();
            }
        }

        public static T Deserialize<T>(string value)
        {
            using (var sr = new StringReader(value))
            using (var jsonReader = new JsonTextReader(sr))
            {
                return JsonSerializer.Create(SerializerSettings).Deserialize<T>(jsonReader);
            }
        }
    }
}
