/*
 * Turns exceptions into an HTTP status code and message pair. Unwrap strips AggregateException
 * layers down to the innermost cause and turns task cancellation into OperationCanceledException.
 * ToWebError maps known exception types to a status and message, with 500 as the fallback.
 */
namespace Agents.Pos.Velmerix.Bll.Helpers
{
    using System;
    using System.Net;
    using System.Threading.Tasks;
    using Agents.Pos.ApiV2.ApiClient.Exceptions;
    using Resources;
    using TinyClient;

    public static class ExceptionExtensions
    {
        /// <summary>
        /// Follows the InnerException chain to its last link. An exception with no inner exception
        /// is returned as is.
        /// </summary>
        private static Exception GetLowestInnerException(Exception e)
        {
            while (true)
            {
                if (e.InnerException == null)
                {
                    return e;
                }

                e = e.InnerException;
            }
        }
        
        internal static Exception Unwrap(this Exception e)
        {
            if (!(e is AggregateException aggregateException))
            {
                return e;
            }

            // Flatten merges nested aggregates. If more than one exception remains, the flattened
            // aggregate is returned without picking one.
            var innerE = aggregateException.Flatten();
            if (innerE.InnerExceptions.Count > 1)
            {
                return innerE;
            }
                
            // With a single inner exception, the method descends to its deepest cause. A
            // TaskCanceledException there becomes an OperationCanceledException carrying a
            // resource message.
            var lowestInner = GetLowestInnerException(innerE.InnerExceptions[0]);
            return lowestInner is TaskCanceledException
                ? new OperationCanceledException(ClientResources.TaskCanceled)
                : lowestInner;
        }

        public static WebError ToWebError(this Exception e)
        {
            HttpStatusCode code;
            string message;
            // The first matching case wins, so subclasses are caught by their base cases:
            // ArgumentNullException, for example, maps to 400. TinyHttpException keeps its own
            // status code but gets the generic service-unavailable message.
            switch (e)
            {
                case ServiceUnavailableException _:
                    code = HttpStatusCode.ServiceUnavailable;
                    message = ClientResources.ServiceUnavailable;
                    break;
                case ServerBusinessHttpException sbe:
                    code = sbe.Code;
                    // Composes "Message: Description" from the server's error body.
                    message = sbe.Error.Message + ": " + sbe.Error.Description;
                    break;
                case TinyHttpException tinyHttpException:
                    code = tinyHttpException.Code;
                    message = ClientResources.ServiceUnavailable;
                    break;
                case QueueBusyException _:
                    code = HttpStatusCode.RequestTimeout;
                    message = ClientResources.QueueIsNotEmpty;
                    break;
                case ArgumentException ae:
                    code = HttpStatusCode.BadRequest;
                    message = ae.Message;
                    break;
                default:
                    code = HttpStatusCode.InternalServerError;
                    message = e.Message;
                    break;
            }

            return new WebError(code, message);
        }

        public class WebError
        {
            public WebError(HttpStatusCode code, string message)
            {
                this.Code = code;
                this.Message = message;
            }

            public HttpStatusCode Code { get; }

            public string Message { get; }
        }
    }
}
