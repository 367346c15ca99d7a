using System;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;

namespace Module.Pos.HttpClient.Exceptions
{
    public class PosClientConnectionException : PosClientException
    {
        public PosClientConnectionException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>True when the exception or one of its inner exceptions says the server could not be reached.</summary>
        public static bool IsConnectionException(Exception e)
        {
            for (var current = e; current != null; current = current.InnerException)
            {
                if (current is HttpRequestException || current is WebException || current is SocketException)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
