/*
 * Wraps JSON text, or an object serialized by the shared helper, as UTF-8 HTTP content typed
 * application/json.
 */
namespace Module.Pos.HttpClient
{
    using System.Text;

    using global::System.Net.Http;

    public class JsonContent : StringContent
    {
        public JsonContent(string json)
            : base(json, Encoding.UTF8, "application/json")
        {
        }

        public JsonContent(object obj)
            : this(JsonHelper.Serialize(obj))
        {
        }
    }
}
