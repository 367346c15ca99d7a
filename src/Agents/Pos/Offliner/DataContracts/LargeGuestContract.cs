/*
 * Holds one full guest record as received in JSON and copies it into a LargeGuestData through
 * Convert. Its Revision comes from the IRevisionable contract, so a caller can compare records by
 * revision. The record also carries a removal flag, so a portion of data can mark deletions as
 * well as changes.
 */
using System;
using Agents.DomainSpecificTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Agents.Pos.Offliner.DataContracts
{
    public class LargeGuestContract : IConvertableTo<LargeGuestData>, IRevisionable
    {
        [JsonProperty("loginEntryId")]
        public Guid LoginEntryId { get; set; }
        [JsonProperty("isRemoved")]
        public bool IsRemoved { get; set; }
        [JsonProperty("name")]
        public string Name { get; set; }
        /// <summary>
        /// StringEnumConverter reads and writes Gender as the enum member's name rather than its
        /// number.
        /// </summary>
        [JsonProperty("gender")]
        [JsonConverter(typeof(StringEnumConverter))]
        public Gender Gender { get; set; }
        [JsonProperty("cardNumber")]
        public string CardNumber { get; set; }
        [JsonProperty("cardTrack")]
        public string CardTrack { get; set; }
        [JsonProperty("phoneHash")]
        public string PhoneHash { get; set; }
        [JsonProperty("hasPhoto")]
        public bool HasPhoto { get; set; }
        [JsonProperty("birthdate")]
        public DateTime? Birthdate { get; set; }
        [JsonProperty("revision")]
        public long Revision { get; set; }

        /// <summary>
        /// Copies every field one to one; the only renamed field is Birthdate, which becomes
        /// Birthday and stays null when the JSON has no birth date.
        /// </summary>
        public LargeGuestData Convert()
        {
            var result = new LargeGuestData
            {
                LoginEntryId = LoginEntryId,
                Name = Name,
                IsRemoved = IsRemoved,
                Gender = Gender,
                Birthday = Birthdate,
                CardNumber = CardNumber,
                CardTrack = CardTrack,
                HasPhoto = HasPhoto,
                PhoneHash = PhoneHash,
                Revision = Revision
            };
            return result;
        }
    }
}
