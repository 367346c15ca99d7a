// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. What came back for a request: status, headers, body text.
using System;
using System.Collections.Generic;
using System.Net;

namespace TinyClient.Response
{
    public class ResponseInfo
    {
        public ResponseInfo(HttpStatusCode responseCode)
            : this(null, string.Empty, new KeyValuePair<string, string>[0], responseCode)
        {
        }

        public ResponseInfo(Uri requestUri, string content, KeyValuePair<string, string>[] headers, HttpStatusCode responseCode)
        {
            RequestUri = requestUri;
            Content = content;
            Headers = headers ?? new KeyValuePair<string, string>[0];
            ResponseCode = responseCode;
        }

        public Uri RequestUri { get; }

        public string Content { get; }

        public KeyValuePair<string, string>[] Headers { get; }

        public HttpStatusCode ResponseCode { get; }
    }
}
