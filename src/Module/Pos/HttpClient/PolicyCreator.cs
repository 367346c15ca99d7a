using System;
using System.Net;
using System.Net.Http;
using Module.Pos.HttpClient.Exceptions;
using Polly;

namespace Module.Pos.HttpClient
{
    /// <summary>
    /// Retries of a request: on a connection error or a 5xx answer, retryCount more times, waiting a little longer each time.
    /// </summary>
    public static class PolicyCreator
    {
        private static readonly TimeSpan RetryStep = TimeSpan.FromMilliseconds(300);

        public static IAsyncPolicy<HttpResponseMessage> CreateAsyncRetry(int retryCount)
        {
            return Policy
                .HandleInner<PosClientConnectionException>()
                .OrInner<HttpRequestException>()
                .OrResult<HttpResponseMessage>(IsServerError)
                .WaitAndRetryAsync(retryCount, Delay);
        }

        public static ISyncPolicy<HttpResponseMessage> CreateSyncRetry(int retryCount)
        {
            return Policy
                .HandleInner<HttpRequestException>()
                .OrInner<WebException>()
                .OrResult<HttpResponseMessage>(IsServerError)
                .WaitAndRetry(retryCount, Delay);
        }

        private static bool IsServerError(HttpResponseMessage response)
        {
            return (int)response.StatusCode >= 500;
        }

        private static TimeSpan Delay(int attempt)
        {
            return TimeSpan.FromTicks(RetryStep.Ticks * attempt);
        }
    }
}
