/*
 * A reference region with an id and a name, read via Json.NET; ToString returns only the name,
 * which is null if unset.
 */
using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    public sealed class Region
    {
        [JsonProperty("id")]
        public Guid Id { get; set; }

        [JsonProperty("name")]
        public string Name { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
