/*
 * Turns a connection-related exception into a short text for logs. Timeouts, socket errors and web
 * errors keep only their message. HTTP errors add a status text or the trimmed response body. Any
 * other exception falls back to its full ToString, which includes the stack trace.
 */
using System;
using System.Net;
using System.Net.Sockets;
using TinyClient;


namespace Agents.Pos.ApiClientBase
{
    public static class ExceptionHelper
    {
        public static string GetConnectionErrorString(this Exception e)
        {
            if (e is TinyTimeoutException) return e.Message;
            var tinyHttpException = e as TinyHttpException;
            if (tinyHttpException != null)
            {
                if (tinyHttpException.Code == HttpStatusCode.NotFound) return "404 Not found";
                if (tinyHttpException.Code == HttpStatusCode.BadGateway) return "502 Bad Gateway";
                // A missing response gives a null body, so only the message is returned.
                string body = tinyHttpException.HttpResponse?.GetStringContentOrNull();
                if (string.IsNullOrWhiteSpace(body)) return e.Message;
                return e.Message + ". Body: " + body.Trim('\t', ' ', '\r', '\n');
            }
            if (e is SocketException || e is WebException) return e.Message;
            return e.ToString();
        }
    }
}
