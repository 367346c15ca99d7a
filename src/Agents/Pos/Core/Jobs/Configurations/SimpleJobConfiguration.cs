/*
 * Base job settings. With Required.Always, Json.NET deserialization throws when either the
 * interval or the startup flag is missing.
 */
using System;
using Newtonsoft.Json;

namespace Agents.Pos.Core.Jobs.Configurations
{
    public class SimpleJobConfiguration
    {
        [JsonProperty(Required = Required.Always)]
        public TimeSpan JobInterval { get; set; }

        [JsonProperty(Required = Required.Always)]
        public bool DoWorkAtStartup { get; set; }
    }
}
