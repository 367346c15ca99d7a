/*
 * Pairs a mask string with a CardMaskInfoType value, under the same names for DataContract and
 * Json.NET; ToString renders both on one line, with the mask bracketed.
 */
using System;
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
    [DataContract(Name = "cardMaskInfo")]
    public sealed class CardMaskInfo
	{
        [DataMember(Name = "type")]
        [JsonProperty("type")]
        public CardMaskInfoType Type { get; set; }

        [DataMember(Name = "mask")]
        [JsonProperty("mask")]
        public string Mask { get; set; }

        public override string ToString()
        {
            return string.Format("Type:{0} Mask:[{1}]", Type, Mask);
        }
    }
}
