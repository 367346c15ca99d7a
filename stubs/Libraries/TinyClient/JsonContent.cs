// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. A JSON request body (UTF-8).
using System;
using System.Text;
using TinyClient.Helpers;

namespace TinyClient
{
    public class JsonContent : IContent
    {
        public JsonContent(object content)
            : this(JsonHelper.Serialize(content), true)
        {
        }

        private JsonContent(string json, bool _)
        {
            Content = json;
        }

        public static JsonContent CreateForJsonString(string json) => new JsonContent(json, true);

        public static JsonContent CreateForObject(object content) => new JsonContent(content);

        public string Content { get; }

        public string ContentType => "application/json; charset=utf-8";

        public byte[] GetBytes(Uri hostUri) => Encoding.UTF8.GetBytes(Content ?? string.Empty);
    }
}
