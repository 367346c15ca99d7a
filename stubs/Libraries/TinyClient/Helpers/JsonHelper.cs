// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. JSON (de)serialization with Newtonsoft.Json defaults.
using Newtonsoft.Json;

namespace TinyClient.Helpers
{
    public static class JsonHelper
    {
        public static string Serialize(object value) => JsonConvert.SerializeObject(value);

        public static T Deserialize<T>(string json) => JsonConvert.DeserializeObject<T>(json);
    }
}
