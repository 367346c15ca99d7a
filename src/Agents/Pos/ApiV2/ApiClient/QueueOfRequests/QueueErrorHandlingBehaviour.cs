/*
 * Classifies a failed send for RetrieRequestOperation by picking a log text and deciding whether
 * the request may be sent again. Invalid data, JSON and server business errors are final. An HTTP
 * error is resent only for a listed status code, any other WebException is resent, and anything
 * else is final.
 */
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using Newtonsoft.Json;
using System;
using System.IO;
using System.Linq;
using System.Net;
using TinyClient;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public class QueueErrorHandlingBehaviour
    {
        /// <summary>
        /// Status codes treated as temporary, such as 503 or 401; a 400 or 500 answer is not
        /// listed, so it ends the request.
        /// </summary>
        private static readonly HttpStatusCode[] resentableCodes =
        {
            HttpStatusCode.BadGateway, HttpStatusCode.ServiceUnavailable, HttpStatusCode.GatewayTimeout,
            HttpStatusCode.RequestTimeout, HttpStatusCode.ProxyAuthenticationRequired, HttpStatusCode.Conflict,
            HttpStatusCode.Gone, HttpStatusCode.Unauthorized, 
        };
        public string GetLogException(Exception e)
        {
                if (e is InvalidDataException)
                     return "Invalid data error.";
              
                if (e is ServerBusinessHttpException)
                    return "Server business error: " + e.Message;

                if (e is JsonException)
                    return "Operation serialization failed.";

                // Only a WebException gets the detailed text from GetErrorString; other unmatched
                // exceptions get the generic text.
                if (e is WebException)
                    return e.GetErrorString();
            return "Operation failed";
        }

        public bool CanBeResent(Exception e)
        {
            if (e is InvalidDataException)
                return false;

            if (e is JsonException)
                return false;

            // Tested before the TinyHttpException branch, because ServerBusinessHttpException
            // derives from it and would otherwise be judged by its status code.
            if (e is ServerBusinessHttpException)
                return false;

            var httpException = e as TinyHttpException;
            if (httpException != null)
                return CheckErrorCode(httpException.Code);


            if (e is WebException)
                return true;

            return false;
        }
        
        private static bool CheckErrorCode(HttpStatusCode code)
        {
            return resentableCodes.Contains(code);
        }
    }

}
