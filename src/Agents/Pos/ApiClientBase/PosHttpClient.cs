/*
 * Sends requests to a POS API through one HTTP client and tracks whether the service is reachable.
 * Every send passes through SendWithoutStatusCodeCheck, which adds any configured default headers
 * the request lacks and logs sends that overrun their timeout by more than a second.
 * SendWithSessionKey attaches a key from the ISessionKeyHolder; on a 403 it resets the key and
 * tries again, and all attempts share one timeout budget. Successful sends mark the service online
 * and failures mark it offline, and events fire only when the state actually changes.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using Agents.Pos.Common;
using NLog;
using TinyClient;
using TinyClient.Client;
using Agents.Pos.ApiClientBase.OldPosApiV2Session;


namespace Agents.Pos.ApiClientBase
{
    public sealed class PosHttpClient : IPosHttpClient
    {
        private readonly HttpClient client;
        private readonly ISessionKeyHolder sessionKeyHolder;
        private readonly ClientState serviceState;
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();
        private readonly RequestHeaders headers;

        /// <summary>
        /// Keep-alive is always enabled through this factory; the private constructor takes it as a
        /// separate argument.
        /// </summary>
        public static PosHttpClient Create(
            ISessionKeyHolder sessionKeyHolder,
            string apiUri,
            HttpClientSetup setup,
            bool useCompression,
            string serviceName)
        {
            return new PosHttpClient(
                sessionKeyHolder,
                apiUri,
                true,
                setup.MaxRequestTimeout,
                useCompression,
                setup.Headers,
                serviceName);
        }

        private PosHttpClient(ISessionKeyHolder keyHolder,
            string host,
            bool keepAlive,
            TimeSpan timeout,
            bool useCompression,
            RequestHeaders headers,
            string serviceName)
        {
            serviceState = new ClientState(serviceName);
            var clientBuilder = HttpClient.Create(host)
                                          .WithKeepAlive(keepAlive)
                                          .WithRequestTimeout(timeout)
                                          .WithCustomDecoder(ClientEncoders.Deflate)
                                          .WithUnderlyingAsyncExceptionHandler(LogException);
            // Compressing request bodies is optional, but Deflate response decoding is always
            // registered.
            if (useCompression)
            {
                clientBuilder.WithRequestMiddleware(r => r.AddContentEncoder(ClientEncoders.Deflate));
            }
            client = clientBuilder.Build();
            sessionKeyHolder = keyHolder;
            this.headers = headers;
            // ClientState starts unavailable, so this first call flips it to online; no handler
            // can be subscribed yet, so nothing is notified.
            serviceState.SetOnline();
        }

        public IServiceState ServiceState => serviceState;

        public IHttpResponse Send(HttpClientRequest request)
        {
            try
            {
                // Non-2xx responses throw here, so the catch below marks the service offline for
                // HTTP errors as well as network failures.
                var result = SendWithoutStatusCodeCheck(request).ThrowIfNot2xx();
                serviceState.SetOnline();
                return result;
            }
            catch (Exception e)
            {
                serviceState.SetOffline(e);
                throw;
            }
        }

        /// <summary>
        /// maxRetryCount counts attempts, not retries. With 3, two 403s each reset the key and try
        /// again, and a third 403 is rethrown.
        /// </summary>
        public IHttpResponse SendWithSessionKey(HttpClientRequest request, int maxRetryCount = 3)
        {
            // One stopwatch spans all attempts, so key fetches and retries draw on the request's
            // single timeout instead of each getting a fresh one.
            var sw = TimeoutStopwatch.Start(request.Timeout);
            for (int retryCount = 0; retryCount < maxRetryCount; retryCount++)
            {
                try
                {
                    return SendWithSessionKeyInternal(request, sw);
                }
                catch (TinyHttpException e)
                when (e.Code == HttpStatusCode.Forbidden && retryCount < maxRetryCount - 1)
                {
                    sessionKeyHolder.ResetSessionKey();
                    logger.Warn($"Reset session key, remains: {sw.Remains}");
                    continue;
                }
                catch (TinyTimeoutException e)
                {
                    // Timeouts, whether from the key fetch or from an already spent budget, are
                    // rewrapped with the attempt number and never retried.
                    logger.Error($"Timeout Error on http sync call {request.Query}, iteration: {retryCount+1}, timeout: {request.Timeout}");
                    serviceState.SetOffline(e);
                    throw new TinyTimeoutException($"Sending with session key timeout elasped. iteration: {retryCount+1}, timeout: {request.Timeout}", e);
                }
                catch (CredentialsAreUndefinedExcepion)
                {
                    // Missing credentials are not a connectivity fault, so the service state is
                    // left unchanged.
                    logger.Error($"Credentials are undefined on http sync call {request.Query}");
                    throw;
                }
                catch (Exception e)
                {
                    // A 403 on the last attempt also lands here and marks the service offline.
                    serviceState.SetOffline(e);
                    logger.Error($"Error on http sync call {request.Query}, remains: {sw.Remains}\r\n Cause: {e.GetConnectionErrorString()}");
                    throw;
                }
            }
            // Reached only when maxRetryCount is zero or negative; otherwise every attempt either
            // returns or throws.
            throw new InvalidOperationException("Code: 455421");
        }

        private IHttpResponse SendWithSessionKeyInternal(HttpClientRequest request, TimeoutStopwatch timeoutStopwatch)
        {
            // The key fetch gets the remaining budget as its timeout and throws
            // TinyTimeoutException if that budget is spent. With no request timeout it receives
            // null and the holder's client default applies.
            request.AddCustomHeader("Session", sessionKeyHolder.GetSessionKey(timeoutStopwatch.GetRemainsOrThrowIfElasped()));
            // A copy is sent, so narrowing its timeout to the remaining budget leaves the caller's
            // request timeout untouched.
            var sendRequest = request.GetCopyFor(request.Query);
            // Remaining time is measured again after the key fetch. For example, a 5 s budget with
            // 2 s spent fetching the key leaves 3 s for the call.
            if (timeoutStopwatch.HasTimeout)
            {
                sendRequest.SetTimeout(timeoutStopwatch.GetRemainsOrThrowIfElasped().Value);
            }
            var result = SendWithoutStatusCodeCheck(sendRequest).ThrowIfNot2xx();
            serviceState.SetOnline();
            return result;
        }

        /// <summary>
        /// Status codes are not checked here; callers decide what counts as failure. A WebException
        /// marks the service offline directly, while other errors are only logged and rethrown.
        /// </summary>
        private IHttpResponse SendWithoutStatusCodeCheck(HttpClientRequest request)
        {
            var sw = Stopwatch.StartNew();
            try
            {
                AddStaticHeaders(request);
                var r = client.Send(request);
                return r;
            }
            catch (WebException e)
            {
                serviceState.SetOffline(e);
                throw;
            }
            catch (Exception e)
            {
                logger.Error(e, "Error on SendWithoutStatusCodeCheck " + request.Query);
                throw;
            }
            finally
            {
                sw.Stop();

                // The overrun log allows one second of slack: a 5 s timeout is reported only when
                // the call took more than 6 s.
                if (request.Timeout.HasValue)
                {
                    if (sw.Elapsed > request.Timeout.Value.Add(TimeSpan.FromSeconds(1)))
                    {
                        logger.Error($"SendWithoutStatusCodeCheck timeout excess. Expected: {request.Timeout} but was: {sw.Elapsed}. ResultServiceState: {serviceState.ServiceIsAvailable}");
                    }
                }
            }
        }

        /// <summary>
        /// Default headers never override a header the request already carries, and names are
        /// compared case-insensitively.
        /// </summary>
        private void AddStaticHeaders(HttpClientRequest request)
        {
            foreach (var requestHeader in headers)
            {
                if (request.CustomHeaders.All(c => string.Compare(c.Key, requestHeader.Key, StringComparison.InvariantCultureIgnoreCase) != 0))
                    request.AddCustomHeader(requestHeader.Key, requestHeader.Value);
            }
        }

        private void LogException(Exception e)
        {
            logger.Error(e, "Exception via WithUnderlyingAsyncExceptionHandler");
        }

        /// <summary>
        /// Availability flag with change events. Each setter returns early when the state is
        /// unchanged, so events fire only on transitions.
        /// </summary>
        private class ClientState : IServiceState
        {
            internal void SetOffline(Exception e)
            {
                if (!ServiceIsAvailable) return;
                ServiceIsAvailable = false;
                ServiceBecomeOffline?.Invoke(this, e);
            }

            internal void SetOnline()
            {
                if (ServiceIsAvailable) return;
                ServiceIsAvailable = true;
                ServiceBecomeOnline?.Invoke(this);
            }


            public string ServiceName { get; }

            /// <summary>
            /// Starts false, the bool default, until the PosHttpClient constructor calls SetOnline.
            /// </summary>
            public bool ServiceIsAvailable { get; private set; }

            public event Action<IServiceState, Exception> ServiceBecomeOffline;
            public event Action<IServiceState> ServiceBecomeOnline;

            public ClientState(string serviceName)
            {
                ServiceName = serviceName;
            }
        }
    }
}
