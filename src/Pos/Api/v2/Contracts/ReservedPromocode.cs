/*
 * Holds one reserved promocode and its expiry in UTC as read-only values, both required in JSON.
 */
using System;
using Newtonsoft.Json;


namespace Pos.Api.v2.Contracts
{
    public sealed class ReservedPromocode
    {
        /// <summary>
        /// With no setters, Json.NET fills the properties through this constructor, matching
        /// parameter names to the JSON keys.
        /// </summary>
        public ReservedPromocode(string promocode, DateTime whenExpireUtc)
        {
            Promocode = promocode;
            WhenExpireUtc = whenExpireUtc;
        }

        [JsonProperty("promocode", Required = Required.Always)]
        public string Promocode { get; }

        [JsonProperty("whenExpireUtc", Required = Required.Always)]
        public DateTime WhenExpireUtc { get; }
    }
}
