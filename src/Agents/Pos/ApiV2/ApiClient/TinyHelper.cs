/*
 * Builds TinyClient response and exception objects from a status code alone.
 * CreateTinyHttpException wraps CreateEmptyResponse, which in turn wraps CreateResponseInfo, built
 * with a null request URI, empty content and an empty header array.
 */
namespace Agents.Pos.ApiV2.ApiClient
{
    using System.Collections.Generic;
    using System.Net;

    using TinyClient;
    using TinyClient.Response;

    public class TinyHelper
    {
        public static ResponseInfo CreateResponseInfo(HttpStatusCode statusCode)
        {
            return new ResponseInfo(requestUri: null, content: string.Empty, headers: new KeyValuePair<string, string>[0], responseCode: statusCode);
        }

        public static EmptyResponse CreateEmptyResponse(HttpStatusCode statusCode)
        {
            return new EmptyResponse(CreateResponseInfo(statusCode));
        }

        public static TinyHttpException CreateTinyHttpException(HttpStatusCode statusCode)
        {
            return new TinyHttpException(CreateEmptyResponse(statusCode));
        }
    }
}
