/*
 * Returns the reserved promocodes; Json.NET rejects input without the Promocodes array.
 */
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    public class ReservePromocodesResult
    {
        [JsonProperty(Required = Required.Always)]
        public ReservedPromocode[] Promocodes { get; set; }
    }
}
