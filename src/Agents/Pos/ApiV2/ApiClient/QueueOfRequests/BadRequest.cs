/*
 * Payload of RequestQueue.OnBadRequest: the request that ended with an error, that error, and its
 * HTTP status code, which is null unless the error is a TinyHttpException.
 */
using System;
using System.Net;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public class BadRequest
    {
        public UndoneRequest Request { get; }
        public Exception Exception { get; }
        public int? HttpStatusCode { get; }

        public BadRequest(UndoneRequest request, Exception exception, int? httpStatusCode)
        {
            Request = request;
            Exception = exception;
            HttpStatusCode = httpStatusCode;
        }
    }
}
