/*
 * Defines the serializable batch payload: inner requests plus a header dictionary, written to JSON
 * under fixed property names. Deserialize can rebuild a stored batch from that JSON.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.Common;
using Newtonsoft.Json;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    public interface IPosApiBatchRequest
    {
        [JsonProperty("innerRequests")]
        PosApiRequest[] Requests { get; }
        RequestHeaders Headers { get; }

        string Serialize();
    }

    public class PosApiBatchRequest: IPosApiBatchRequest
    {
        public static PosApiBatchRequest Deserialize(string data)
        {
            return JsonHelper.Deserialize<PosApiBatchRequest>(data);
        }

        [JsonProperty("innerRequests")]
        public PosApiRequest[] Requests { get; set; }

        
        /// <summary>
        /// Private, but marked with JsonProperty, so Newtonsoft.Json still writes and reads it.
        /// </summary>
        [JsonProperty("additionalHeaders")]
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Builds a new RequestHeaders from a copy of the entries on every read.
        /// </summary>
        public RequestHeaders Headers => new RequestHeaders(headers.ToArray());

        public PosApiBatchRequest()
        {
            // Starts with an empty array so Requests is not null before JSON fills it.
            Requests = new PosApiRequest[0];
        }

        public PosApiBatchRequest(PosApiRequest[] requests)
        {
            Requests = requests;
        }

        public PosApiBatchRequest AddHeader(string key, string value)
        {
            // Indexer assignment: an existing key gets its value replaced instead of throwing.
            headers[key] = value;
            return this;
        }

        public string Serialize()
        {
            return JsonHelper.Serialize(this);
        }
    }
}
