/*
 * Identifies the user behind a check-in. Json.NET requires userId and maskedPhone to be present
 * and non-null. Photo URL and first name may be omitted and stay null.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "checkinUserProfile")]
    public sealed class CheckinUserProfile
    {
        [DataMember(Name = "userId")]
        [JsonProperty("userId", Required = Required.Always)]
        public Guid UserId { get; set; }

        /// <summary>
        /// This is a plain string, so no URL format is checked when it is deserialized.
        /// </summary>
        [DataMember(Name = "photoUrl")]
        [JsonProperty("photoUrl", Required = Required.Default)]
        public string PhotoUrl { get; set; }

        [DataMember(Name = "firstName")]
        [JsonProperty("firstName", Required = Required.Default)]
        public string FirstName { get; set; }

        /// <summary>Маскированный телефон</summary>
        [DataMember(Name = "maskedPhone")]
        [JsonProperty("maskedPhone", Required = Required.Always)]
        public string MaskedPhone { get; set; }
    }
}
