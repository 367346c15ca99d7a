/*
 * Asks to reserve Size promocodes under a RequestId, optionally with a minimum remaining lifetime
 * for each code.
 */
using System;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    public sealed class ReservePromocodesRequest
    {
        /// <summary>
        /// Json.NET throws when RequestId or Size is absent from the input.
        /// </summary>
        [JsonProperty(Required = Required.Always)]
        public Guid RequestId { get; set; }
        
        [JsonProperty(Required = Required.Always)]
        public int Size { get; set; }

        public TimeSpan? MinPromocodeTtl { get; set; }
    }
}
