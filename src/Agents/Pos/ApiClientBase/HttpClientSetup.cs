/*
 * Immutable pair of default headers and a maximum request timeout, which PosHttpClient.Create
 * unpacks into its constructor.
 */
using System;

namespace Agents.Pos.ApiClientBase
{
    public class HttpClientSetup
    {
        public RequestHeaders Headers { get; }

        public TimeSpan MaxRequestTimeout { get; }

        public HttpClientSetup(
            RequestHeaders headers,
            TimeSpan maxRequestTimeout)
        {
            Headers = headers;
            MaxRequestTimeout = maxRequestTimeout;
        }
    }
}
