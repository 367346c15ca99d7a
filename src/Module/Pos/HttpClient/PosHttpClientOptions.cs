/*
 * Client settings read from JSON. Required.Always makes deserialization fail when timeout,
 * baseAddress or retryCount is missing or null.
 */
using Newtonsoft.Json;
using System;

namespace Module.Pos.HttpClient
{
    public class PosHttpClientOptions
    {
        [JsonProperty("timeout", Required = Required.Always)]
        public TimeSpan Timeout { 
            get; 
            set; 
        }

        [JsonProperty("baseAddress", Required = Required.Always)]
        public string BaseAddress { 
            get; 
            set; 
        }

        [JsonProperty("retryCount", Required = Required.Always)]
        public int RetryCount { 
            get; 
            set; 
        }
    }
}
