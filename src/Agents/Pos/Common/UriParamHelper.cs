namespace Agents.Pos.Common
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;

    public static class UriParamHelper
    {
        private static readonly JsonSerializerSettings AsWritten = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        /// <summary>A query parameter's value: the value as JSON writes it, without the quotes of a JSON string.</summary>
        public static string SerializeUriParam(object value)
        {
            if (value == null)
            {
                return null;
            }

            var token = JsonConvert.DeserializeObject<JToken>(JsonHelper.Serialize(value), AsWritten);
            return token.Type == JTokenType.String ? token.Value<string>() : token.ToString(Formatting.None);
        }
    }
}
