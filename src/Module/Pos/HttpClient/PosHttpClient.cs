/*
 * Sends HTTP requests to a base address, adding agent name and version headers, a keep-alive
 * choice, a per-request timeout and, when a policy is given, retries. Each request passes through
 * SendAsync, then optionally the Polly policy, then SendWithSessionKeyIfNeed, which picks an
 * authenticated or plain send and turns failures into PosClient exceptions. An optional
 * authenticator stamps each request, and on a 403 it renews its token and resends once. An
 * optional LoggingHandler wraps the inner handler to log each request with its response or
 * exception and how long it took.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Module.Pos.HttpClient.Authenticator;
using Module.Pos.HttpClient.Exceptions;
using Polly;

namespace Module.Pos.HttpClient
{
    public class PosHttpClient : IDisposable
    {
        private static class Header
        {
            public const string AgentVersion = "AgentVersion";
            public const string AgentName = "AgentName";
        }

        private readonly IAuthenticator authenticator;
        private readonly System.Net.Http.HttpClient client;
        private readonly IAsyncPolicy<HttpResponseMessage> policy;
        private readonly AgentInfo agentInfo;
        private readonly bool keepAlive;
        private readonly TimeSpan timeout;


        /// <summary>
        /// Builds the retry policy from the options' RetryCount and passes the authenticator, so
        /// requests go through the session-key path unless a request opts out.
        /// </summary>
        public PosHttpClient(IAuthenticator authenticator, PosHttpClientOptions httpClientOptions, AgentInfo agentInfo, bool keepAlive = true, Action<string> logger = null, DecompressionMethods decompressionMethods = DecompressionMethods.None) : this(
            httpClientOptions.BaseAddress,
            httpClientOptions.Timeout,
            agentInfo,
            keepAlive,
            PolicyCreator.CreateAsyncRetry(httpClientOptions.RetryCount),
            logger,
            decompressionMethods,
            authenticator)
        {
        }

        /// <summary>
        /// Same as the constructor above but without an authenticator, so every request is sent as
        /// is.
        /// </summary>
        public PosHttpClient(PosHttpClientOptions httpClientOptions, AgentInfo agentInfo, bool keepAlive = true, Action<string> logger = null, DecompressionMethods decompressionMethods = DecompressionMethods.None) : this(
            httpClientOptions.BaseAddress,
            httpClientOptions.Timeout,
            agentInfo,
            keepAlive,
            PolicyCreator.CreateAsyncRetry(httpClientOptions.RetryCount),
            logger,
            decompressionMethods)
        {
        }

        public PosHttpClient(
            string baseAddress,
            TimeSpan timeout,
            AgentInfo agentInfo,
            bool keepAlive = true,
            IAsyncPolicy<HttpResponseMessage> policy = null,
            Action<string> logger = null,
            DecompressionMethods decompressionMethods = DecompressionMethods.None,
            IAuthenticator authenticator = null
        )
        {
            if (baseAddress != null && !baseAddress.EndsWith("/"))
                baseAddress += "/";

            if (string.IsNullOrWhiteSpace(baseAddress) || !Uri.TryCreate(baseAddress, UriKind.Absolute, out var baseUri))
            {
                throw new ArgumentException($"baseAddress must be specified as correct Absolute uri. Current value: {baseAddress}");
            }

            // A zero TimeSpan is rejected because it would cancel every request at once.
            if (timeout == default)
            {
                throw new ArgumentException("timeout must be no default value");
            }

            if (agentInfo == null)
            {
                throw new ArgumentNullException(nameof(agentInfo));
            }

            this.policy = policy;
            this.timeout = timeout;
            this.keepAlive = keepAlive;
            this.agentInfo = agentInfo;
            this.authenticator = authenticator;
            var handler = new HttpClientHandler { AutomaticDecompression = decompressionMethods };
            var loggingHandler = logger != null ? new LoggingHandler(logger, handler) : (HttpMessageHandler)handler;
            // The client's own timeout is infinite, so the CancellationTokenSource built per
            // request is the only deadline, and it can vary per request.
            client = new System.Net.Http.HttpClient(loggingHandler) { BaseAddress = baseUri, Timeout = System.Threading.Timeout.InfiniteTimeSpan };
        }

        /// <summary>
        /// Headers are added before any policy runs, so retries and clones carry them too.
        /// </summary>
        public Task<HttpResponseMessage> SendAsync(HttpRequestMessage request)
        {
            SetAgentInfoHeaders(request);
            SetKeepAliveHeader(request);

            return policy != null
                ? SendWithPolicy(request)
                : SendWithSessionKeyIfNeed(request, CreateCancellationTokenFor(request));
        }

        private void SetKeepAliveHeader(HttpRequestMessage request)
        {
            // An existing Connection header set by the caller takes precedence over the
            // client-wide keepAlive setting.
            if (!request.Headers.Contains("Connection"))
            {
                request.Headers.ConnectionClose = !keepAlive;
            }
        }

        private async Task<HttpResponseMessage> SendWithPolicy(HttpRequestMessage request)
        {
            // One token is made before the policy runs, so its deadline covers all attempts
            // together rather than each attempt separately.
            var cancellationToken = CreateCancellationTokenFor(request);
            var itsFirstAttempt = false;
            return await policy.ExecuteAsync(async () =>
            {
                if (!itsFirstAttempt)
                {
                    // The request is cloned without its Accept-Encoding header before it is handed
                    // to the send path.
                    request = await request.CloneWithoutAcceptEncodingHeader();
                }

                var response = await SendWithSessionKeyIfNeed(request, cancellationToken);
                itsFirstAttempt = false;
                return response;
            }).ConfigureAwait(false);
        }

        private CancellationToken CreateCancellationTokenFor(HttpRequestMessage request)
        {
            // For example, a 2-second per-request timeout overrides a 30-second client timeout; a
            // request with no override gets the 30 seconds.
            var timeoutForRequest = GetTimeoutFor(request);
            var cts = new CancellationTokenSource();
            cts.CancelAfter(timeoutForRequest);
            return cts.Token;
        }

        private TimeSpan GetTimeoutFor(HttpRequestMessage request)
        {
            var requestTimeout = request.GetTimeout();

            return requestTimeout ?? timeout;
        }

        /// <summary>
        /// The session-key path is used only when an authenticator exists and the request is not
        /// marked as not needing a key.
        /// </summary>
        private async Task<HttpResponseMessage> SendWithSessionKeyIfNeed(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                return authenticator != null && !request.IsSessionKeyNotNeed()
                                              ? await SendWithSessionKey(request, cancellationToken)
                                              : await SendAsync(request, cancellationToken);
            }
            catch (TaskCanceledException e)
            {
                throw CreateTimeoutException(request, e);
            }
            catch (OperationCanceledException e)
            {
                throw CreateTimeoutException(request, e);
            }
            catch (Exception e) when (PosClientConnectionException.IsConnectionException(e))
            {
                throw new PosClientConnectionException($"Connection error: {e.Message} {Environment.NewLine}On send request: {request}", e);
            }
            catch (Exception e)
            {
                throw new PosClientException($"Error: {e.Message} {Environment.NewLine}On send request: {request}", e);
            }
        }

        private PosClientTimeoutException CreateTimeoutException(HttpRequestMessage request, Exception e)
        {
            return new PosClientTimeoutException($"Timeout error ({GetTimeoutFor(request)}) on send request: {request}", e);
        }

        /// <summary>
        /// On 403 Forbidden the token is renewed and the request is resent exactly once. A second
        /// 403 is returned to the caller rather than thrown.
        /// </summary>
        private async Task<HttpResponseMessage> SendWithSessionKey(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            await authenticator.AuthenticateAsync(request, cancellationToken).ConfigureAwait(false);
            var response = await SendAsync(request, cancellationToken);

            if (response.StatusCode != HttpStatusCode.Forbidden)
            {
                return response;
            }

            await authenticator.RenewSessionToken(cancellationToken).ConfigureAwait(false);
            // A fresh copy is needed because HttpClient will not send the same HttpRequestMessage
            // instance twice; the copy is authenticated again with the renewed token.
            var newRequest = await request.CloneWithoutAcceptEncodingHeader();
            await authenticator.AuthenticateAsync(newRequest, cancellationToken).ConfigureAwait(false);
            return await SendAsync(newRequest, cancellationToken).ConfigureAwait(false);
        }

        private Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken token)
        {
            return client.SendAsync(request, token);
        }

        private void SetAgentInfoHeaders(HttpRequestMessage requestMessage)
        {
            requestMessage.Headers.Add(Header.AgentName, agentInfo.Name);
            requestMessage.Headers.Add(Header.AgentVersion, agentInfo.Version);
        }

        /// <summary>
        /// Disposing the HttpClient also disposes the handler chain it was built with.
        /// </summary>
        public void Dispose()
        {
            client?.Dispose();
        }

        /// <summary>
        /// Sits between HttpClient and the HttpClientHandler, so every send is logged, including
        /// each retry and each resend after a 403.
        /// </summary>
        private class LoggingHandler : DelegatingHandler
        {
            private readonly Action<string> logger;

            public LoggingHandler(Action<string> logger, HttpMessageHandler innerHandler) : base(innerHandler)
            {
                this.logger = logger ?? throw new ArgumentNullException(nameof(logger));
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                // The reported duration also covers reading the response body, because the body is
                // awaited before the elapsed time is read in the message.
                var stopwatch = Stopwatch.StartNew();
                try
                {
                    var response = await base.SendAsync(request, cancellationToken).ConfigureAwait(false);

                    logger($"--- Request ---{Environment.NewLine}" +
                           $"{request}{Environment.NewLine}" +
                           $"--- Response ---{Environment.NewLine}" +
                           $"StatusCode: {response.StatusCode}{Environment.NewLine}" +
                           $"ReasonPhrase: {response.ReasonPhrase}{Environment.NewLine}" +
                           $"Content: {await response.Content.ReadAsStringAsync()}{Environment.NewLine}{Environment.NewLine}" +
                           $"Duration: {stopwatch.ElapsedMilliseconds} ms{Environment.NewLine}" +
                           $"------------------------------");
                    return response;
                }
                catch (Exception e)
                {
                    // Failures are logged with only the exception message and then rethrown
                    // unchanged, so PosHttpClient's own catch blocks still classify them.
                    logger("--- Request ---" + Environment.NewLine +
                           $"{request}" + Environment.NewLine +
                           $"--- Exception ---" + Environment.NewLine +
                           $"{e.Message}" + Environment.NewLine + Environment.NewLine +
                           $"Duration: {stopwatch.ElapsedMilliseconds} ms{Environment.NewLine}" +
                           "------------------------------");
                    throw;
                }
            }
        }
    }
}
