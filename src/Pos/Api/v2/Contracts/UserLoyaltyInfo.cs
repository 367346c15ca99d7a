using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    /// <summary>
    /// Модель ответа на запрос получения URL в систему лояльности.
    /// </summary>
    [DataContract(Name = "userLoyaltyInfo")]
    public sealed class UserLoyaltyInfo
    {
        /// <summary>
        /// URL в систему лояльности.
        /// </summary>
        [DataMember(Name = "url")]
        [JsonProperty("url")]
        public string Url { get; set; }
    }
}
