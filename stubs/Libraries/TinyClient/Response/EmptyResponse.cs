// Replacement for the TinyClient library (not served by any registry), written from the project's calls:
// only the members the project uses. A response that carries no body.
using System.Collections.Generic;
using System.Net;

namespace TinyClient.Response
{
    public class EmptyResponse : IHttpResponse
    {
        public EmptyResponse(ResponseInfo info)
        {
            Info = info;
        }

        public ResponseInfo Info { get; }

        public HttpStatusCode StatusCode => Info.ResponseCode;

        public KeyValuePair<string, string>[] Headers => Info.Headers;
    }
}
