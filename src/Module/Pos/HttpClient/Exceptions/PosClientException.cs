using System;

namespace Module.Pos.HttpClient.Exceptions
{
    public class PosClientException : Exception
    {
        public PosClientException(string message, Exception innerException = null) : base(message, innerException)
        {
        }
    }
}
