/*
 * Adds the target promocode pool size, which the JSON configuration must always supply.
 */
using Newtonsoft.Json;

namespace Agents.Pos.Core.Jobs.Configurations
{
    public class ReservePromocodeJobConfiguration : SimpleJobConfiguration
    {
        [JsonProperty(Required = Required.Always)]
        public int PromocodesPoolSize { get; set; }
    }
}
