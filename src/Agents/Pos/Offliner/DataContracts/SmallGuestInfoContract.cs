/*
 * Holds a guest's balance with its revision as received in JSON, and copies both with the login id
 * into SmallGuestData.
 */
using System;
using Newtonsoft.Json;

namespace Agents.Pos.Offliner.DataContracts
{
    public class SmallGuestContract : IConvertableTo<SmallGuestData>, IRevisionable
    {
        [JsonProperty("loginEntryId")]
        public Guid LoginEntryId { get; set; }
        [JsonProperty("balance")]
        public decimal Balance { get; set; }
        [JsonProperty("revision")]
        public long Revision { get; set; }

        /// <summary>
        /// Builds a new SmallGuestData on each call.
        /// </summary>
        public SmallGuestData Convert()
        {
            var result = new SmallGuestData
            {
                Balance = Balance,
                LoginEntryId = LoginEntryId,
                Revision = Revision
            };
            return result;
        }
    }
}
