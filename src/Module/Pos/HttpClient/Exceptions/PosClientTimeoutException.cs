using System;

namespace Module.Pos.HttpClient.Exceptions
{
    public class PosClientTimeoutException : PosClientException
    {
        public PosClientTimeoutException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
