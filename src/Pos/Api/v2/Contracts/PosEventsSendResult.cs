/*
 * Builds POS event sending results through factory methods, since the properties can only be set
 * inside the class. CreateOk and CreateEventListIsEmpty give "ok", and CreateError gives "error".
 */
using System;

namespace Pos.Api.v2.Contracts
{
	public sealed class PosEventsSendResult
	{
		public const string OkCode = "ok";
		public const string ErrorCode = "error";

		public string ResultCode { get; private set; }

		public string Message { get; private set; }


		/// <summary>
		/// The message defaults to an empty string, so an ok result made without arguments has ""
		/// rather than null.
		/// </summary>
		public static PosEventsSendResult CreateOk(string message = "")
		{
			return new PosEventsSendResult { ResultCode = OkCode, Message = message };
		}

		public static PosEventsSendResult CreateEventListIsEmpty()
		{
			return CreateOk("Event list is empty");
		}

		public static PosEventsSendResult CreateError(string message)
		{
			// A null, empty or whitespace-only message throws ArgumentException, so every error
			// result carries text.
			if (string.IsNullOrWhiteSpace(message))
				throw new ArgumentException("Error message is required");

			return new PosEventsSendResult { ResultCode = ErrorCode, Message = message };
		}
	}
}
