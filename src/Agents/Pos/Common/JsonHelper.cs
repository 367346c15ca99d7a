namespace Agents.Pos.Common
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    /// <summary>
    /// JSON of the agent's requests and stored data: the serializer settings of Module.Pos.HttpClient.JsonHelper,
    /// plus an indented form for the logs.
    /// </summary>
    public static class JsonHelper
    {
        public static string Serialize(object value)
        {
            return global::Module.Pos.HttpClient.JsonHelper.Serialize(value);
        }

        public static T Deserialize<T>(string value)
        {
            return global::Module.Pos.HttpClient.JsonHelper.Deserialize<T>(value);
        }

        public static string SerializeForHuman(this object value)
        {
            return JToken.Parse(Serialize(value)).ToString(Formatting.Indented);
        }
    }
}
