/*
 * Gives the wire form of a POS event sending result, with both fields required by Json.NET when it
 * is read. The parameterless constructor serves deserialization.
 */
using Newtonsoft.Json;

namespace Pos.Api.v2.Contracts
{
	public sealed class PosEventsSendResponse
	{
		[JsonProperty("resultCode", Required = Required.Always)]
		public string ResultCode { get; set; }

		[JsonProperty("message", Required = Required.Always)]
		public string Message { get; set; }


		public PosEventsSendResponse()
		{
		}

		public PosEventsSendResponse(PosEventsSendResult handleEventsResult)
		{
			// Copies the code and message from the given result.
			ResultCode = handleEventsResult.ResultCode;
			Message = handleEventsResult.Message;
		}
	}
}
