using System;
using System.Net;

namespace Agents.Valvatix.Module
{
    /// <summary>
    /// Carries the HTTP status so callers can branch on it without parsing the message.
    /// </summary>
    public class ValvaTixHttpException : Exception
    {
        public HttpStatusCode StatusCode { get; }

        public ValvaTixHttpException(HttpStatusCode statusCode, string message) : base(message)
        {
            this.StatusCode = statusCode;
        }
    }
}
