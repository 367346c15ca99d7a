/*
 * Exception that carries an unsuccessful HTTP response and reads its status code from that
 * response.
 */
using System;
using System.Net;
using System.Net.Http;

namespace Module.Pos.HttpClient.Exceptions
{
    public class PosClientHttpCodeException : PosClientException
    {
        public HttpStatusCode StatusCode => this.Response.StatusCode;

        public HttpResponseMessage Response { 
            get; 
        }

        /// <summary>
        /// Builds a default message such as "Unsuccessful response code: NotFound, Not Found",
        /// leaving out the reason part when the phrase is blank.
        /// </summary>
        public PosClientHttpCodeException(HttpResponseMessage response) : this(response, $"Unsuccessful response code: {response.StatusCode}" + (string.IsNullOrWhiteSpace(response.ReasonPhrase) ? string.Empty : $", {response.ReasonPhrase}"))
        {
        }

        public PosClientHttpCodeException(HttpResponseMessage response, string message) : base(message)
        {
            this.Response = response ?? throw new ArgumentNullException(nameof(response));
        }
    }
}
