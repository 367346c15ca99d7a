/*
 * Describes a delivery: its date and type, plus an address built from City, Region and Street
 * reference objects and free-text house, building, flat, entrance, floor and doorphone fields.
 * Only Json.NET attributes map it.
 */
using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    public sealed class Delivery
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("date")]
        public DateTime Date { get; set; }

        [JsonProperty("type")]
        public DeliveryType Type { get; set; }

        [JsonProperty("city")]
        public City City { get; set; }

        [JsonProperty("region")]
        public Region Region { get; set; }

        [JsonProperty("street")]
        public Street Street { get; set; }

        /// <summary>
        /// House, building and flat are strings, so values such as "12A" keep their exact form.
        /// </summary>
        [JsonProperty("house")]
        public string House { get; set; }

        [JsonProperty("building")]
        public string Building { get; set; }

        [JsonProperty("flat")]
        public string Flat { get; set; }

        [JsonProperty("sourceKey")]
        public string SourceKey { get; set; }

        [JsonProperty("marketingSource")]
        public string MarketingSource { get; set; }

        [JsonProperty("entrance")]
        public string Entrance { get; set; }

        [JsonProperty("floor")]
        public string Floor { get; set; }

        [JsonProperty("doorphone")]
        public string Doorphone { get; set; }
    }
}
