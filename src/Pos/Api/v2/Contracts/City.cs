/*
 * A reference city with a deleted flag, mapped by Json.NET attributes only; ToString returns just
 * the name, so an unset name yields null.
 */
using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    public sealed class City
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        [JsonProperty("deleted")]
        public bool Deleted { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
