/*
 * Writes HTTP request and response details to trace logs and request errors to error logs.
 */
using System;
using System.Text;
using NLog;
using TinyClient;

namespace Agents.Pos.Offliner.ApiClient
{
	internal class HttpClientLogger
	{
		private readonly ILogger _log;

		public HttpClientLogger(ILogger log)
		{
			_log = log;
		}

		public void LogAsyncException(Exception e)
		{
			_log.Error(e, "Tiny Async Exception");
		}

		public void Log(HttpClientRequest request)
		{
			var entry = new StringBuilder()
				.AppendLine()
				.AppendLine()
				.AppendLine("Request:")
				.Append(request.Method.Name + " " + request.QueryAbsolutePath)
				.AppendLine()
				.AppendLine()
				.AppendLine("Headers:");
			foreach (var header in request.CustomHeaders)
			{
				entry.AppendLine(header.Key + ": " + header.Value);
			}
			// JSON bodies log their raw content, other bodies log their ToString text, and a
			// missing body logs "no-content".
			var content = request.Content is JsonContent json ? json.Content : request.Content?.ToString() ?? "no-content";
			entry.AppendLine().AppendLine("Content:").AppendLine(content);

			_log.Trace(entry.ToString());
		}

		public void Log(IHttpResponse response)
		{
			// The status shows as a number and then a name, such as 404 NotFound, followed by the
			// body text; a null body leaves the text after "Content:" empty.
			var entry = $"{(int) response.StatusCode} {response.StatusCode} Content: {response.GetStringContentOrNull()}";
			_log.Trace(entry);
		}

		public void LogRequestException(HttpClientRequest request, Exception e)
		{
			_log.Error(e, "Requesting exception");
		}
	}
}
