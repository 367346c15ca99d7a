/*
 * Shapes an API error as a JSON object with message, description and errorType keys, all plain
 * strings.
 */
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts.ApiSender
{
    public class JsonError
    {
        [JsonProperty("message")]
        public string Message { get; set; }

        [JsonProperty("description")]
        public string Description { get; set; }

        [JsonProperty("errorType")]
        public string ErrorType { get; set; }
    }
}
