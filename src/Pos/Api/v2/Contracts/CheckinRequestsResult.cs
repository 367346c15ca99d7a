/*
 * Wraps a batch of check-in requests; Json.NET rejects a missing or null checkinRequests array,
 * but an empty array passes.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	[DataContract(Name = "checkinRequestsResult")]
	public sealed class CheckinRequestsResult
	{
		[DataMember(Name = "checkinRequests")]
		[JsonProperty("checkinRequests", Required = Required.Always)]
		public CheckinRequest[] CheckinRequests { get; set; }
	}
}
