/*
 * Exception for a rejected business operation whose message joins both parts, e.g. ("Pay", "No
 * funds") gives "Pay. No funds".
 */
using System;

namespace Agents.Pos.Core
{
	public class BusinessException : Exception
	{
		public string Operation { get; }
		public string Details { get; }

		public BusinessException(string operation, string details) : base(operation + ". " + details)
		{
			Operation = operation;
			Details = details;
		}
	}
}
