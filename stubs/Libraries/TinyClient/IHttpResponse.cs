// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. A response (top-level or one part of a multipart/mixed batch answer).
using System.Collections.Generic;
using System.Net;
using TinyClient.Response;

namespace TinyClient
{
    public interface IHttpResponse
    {
        ResponseInfo Info { get; }

        HttpStatusCode StatusCode { get; }

        KeyValuePair<string, string>[] Headers { get; }
    }

    public class HttpResponse<T> : IHttpResponse
    {
        public HttpResponse(ResponseInfo info, T content)
        {
            Info = info;
            Content = content;
        }

        public ResponseInfo Info { get; }

        public T Content { get; }

        public HttpStatusCode StatusCode => Info.ResponseCode;

        public KeyValuePair<string, string>[] Headers => Info.Headers;
    }
}
