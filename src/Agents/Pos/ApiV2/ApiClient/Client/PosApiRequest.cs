/*
 * Describes one POS API call (method, sub-path, query parameters and JSON body) in a form that can
 * be serialized into a batch and later turned into an HTTP request. Factory methods set the method
 * and path, and the setters return the same instance so calls can be chained.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Common;
using Newtonsoft.Json;

namespace Agents.Pos.ApiV2.ApiClient.Client
{
    public class PosApiRequest
    {
        private const string HttpGetMethod = "GET";
        private const string HttpPostMethod = "POST";
        private const string HttpPutMethod = "PUT";
        private const string HttpDeleteMethod = "DELETE";


        /// <summary>
        /// These JSON names form the serialized shape of a request inside a batch; changing them
        /// changes that format.
        /// </summary>
        [JsonProperty("method")]
        public string Method { get; set; }

        [JsonProperty("bodyParam")]
        public string Content { get; set; }

        [JsonProperty("subQuery")]
        public string Query { get; set; }


        /// <summary>
        /// Private, but serialized through JsonProperty so query parameters survive a round trip.
        /// </summary>
        [JsonProperty("queryParams")]
        private Dictionary<string, string> queryParams = new Dictionary<string, string>();

        /// <summary>
        /// Returns a fresh array on each read; changing it does not alter the request.
        /// </summary>
        public KeyValuePair<string, string>[] QueryParams => queryParams.ToArray();

        public PosApiRequest()
        {
        }

        public PosApiRequest(string method, string query)
        {
            Query = query;
            Method = method;
        }

        public static PosApiRequest CreateGet(string query) => Create(HttpGetMethod, query);

        public static PosApiRequest CreatePost(string query) => Create(HttpPostMethod, query);

        public static PosApiRequest CreatePut(string query) => Create(HttpPutMethod, query);

        public static PosApiRequest CreateDelete(string query) => Create(HttpDeleteMethod, query);

        public static PosApiRequest Create(string method, string query) => new PosApiRequest(method, query);

        /// <summary>
        /// Stores the string as given; ToHttpRequest sends it without checking that it is JSON.
        /// </summary>
        public PosApiRequest SetJsonStringContent(string jsonString)
        {
            Content = jsonString;
            return this;
        }

        /// <summary>
        /// Serializes at call time, so later changes to the object are not reflected in Content.
        /// </summary>
        public PosApiRequest SetJsonContent(object content)
        {
            Content = JsonHelper.Serialize(content);
            return this;
        }

        /// <summary>
        /// Values are turned into strings when added; a repeated name overwrites the earlier value.
        /// </summary>
        public PosApiRequest AddUriParam(string name, object value)
        {
            queryParams[name] = UriParamHelper.SerializeUriParam(value);
            return this;
        }
    }
}
