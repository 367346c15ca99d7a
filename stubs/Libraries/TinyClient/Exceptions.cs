// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. Both derive from WebException: callers catch them as WebException.
using System;
using System.Net;

namespace TinyClient
{
    /// <summary>The server answered with a status that is not 2xx.</summary>
    public class TinyHttpException : WebException
    {
        public TinyHttpException(IHttpResponse response)
            : this(response, null)
        {
        }

        public TinyHttpException(IHttpResponse response, string message)
            : base(message ?? $"Http request failed with status {(int)response.StatusCode} ({response.StatusCode})",
                   null, WebExceptionStatus.ProtocolError, null)
        {
            HttpResponse = response;
        }

        public IHttpResponse HttpResponse { get; }

        public HttpStatusCode Code => HttpResponse.StatusCode;
    }

    /// <summary>The request did not complete within its timeout.</summary>
    public class TinyTimeoutException : WebException
    {
        public TinyTimeoutException(string message)
            : this(message, null)
        {
        }

        public TinyTimeoutException(string message, Exception innerException)
            : base(message, innerException, WebExceptionStatus.Timeout, null)
        {
        }
    }
}
