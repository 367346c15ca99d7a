using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Settings for the POS. Both timeouts are whole seconds and nullable, so a missing key reads
    /// as null rather than 0. Cheque and precheque texts are kept separately for recognized and
    /// unrecognized guests.
    /// </summary>
    public sealed class PosSettings
    {
        /// <summary>
        /// Название организации.
        /// </summary>
        [JsonProperty("organizationName")]
        public string OrganizationName { get; set; }

        /// <summary>
        /// Таймаут синхронных вызовов, в секундах.
        /// </summary>
        [JsonProperty("syncCallTimeoutSec")]
        public int? SyncCallTimeoutSec { get; set; }

        /// <summary>
        /// Таймаут асинхронных вызовов, в секундах.
        /// </summary>
        [JsonProperty("asyncCallTimeoutSec")]
        public int? AsyncCallTimeoutSec { get; set; }
        
        /// <summary>
        /// Текст на чеке гостям, которые опознаны.
        /// </summary>
        [JsonProperty("knownUserCheque")]
        public string KnownUserCheque { get; set; }
        
        /// <summary>
        /// Текст на чеке гостям, которые НЕ опознаны.
        /// </summary>
        [JsonProperty("unknownUserCheque")]
        public string UnknownUserCheque { get; set; }
        
        /// <summary>
        /// Текст на пречеке гостям, которые опознаны.
        /// </summary>
        [JsonProperty("knownUserPrecheque")]
        public string KnownUserPrecheque { get; set; }
        
        /// <summary>
        /// Текст на пречеке гостям, которые НЕ опознаны.
        /// </summary>
        [JsonProperty("unknownUserPrecheque")]
        public string UnknownUserPrecheque { get; set; }
    }
}
