namespace Agents.Pos.Common
{
    using Newtonsoft.Json.Linq;

    public static class UriParamHelper
    {
        /// <summary>A query parameter's value: the value as JSON writes it, without the quotes of a JSON string.</summary>
        public static string SerializeUriParam(object value)
        {
            if (value == null)
            {
                return null;
            }

            var token = JToken.Parse(JsonHelper.Serialize(value));
            return token.Type == JTokenType.String ? token.Value<string>() : token.ToString(Newtonsoft.Json.Formatting.None);
        }
    }
}
