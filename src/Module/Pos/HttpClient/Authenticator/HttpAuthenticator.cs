/*
 * Obtains a session token for one API name by posting the serialized credentials to a fixed auth
 * path, keeps it in a per-instance in-memory cache until its lifetime runs out, and stamps it on
 * outgoing requests as a header. AuthenticateAsync reuses the cached token and otherwise calls
 * RenewSessionToken. RenewSessionToken works under a lock keyed by the API name, so callers queued
 * behind a renewal reuse the token the first one fetched. Calling RenewSessionToken while a token
 * is cached replaces it, unless another caller has already replaced that same token.
 */
using Module.Pos.Auth.Credentials.Abstractions;
using Newtonsoft.Json;
using Polly;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Module.Pos.HttpClient.Authenticator
{
    public class HttpAuthenticator : IAuthenticator
    {
        private const string BasePath = "/api/pos/auth";

        /// <summary>
        /// Used when the response has no lifetime header or one that does not parse.
        /// </summary>
        private readonly TimeSpan defaultTokenLifeTime = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Subtracted from the server-reported lifetime, so the cached token expires slightly
        /// before the server's copy.
        /// </summary>
        private readonly TimeSpan defaultTransportDelay = TimeSpan.FromMilliseconds(300);

        private readonly ISyncPolicy<HttpResponseMessage> policy;
        private readonly IPosCredentials credentials;
        private readonly System.Net.Http.HttpClient client;
        private readonly string apiName;

        /// <summary>
        /// Each instance has its own repository and cache, so tokens are not shared between
        /// authenticators.
        /// </summary>
        private readonly ISessionTokenRepository sessionTokenRepository = new SessionTokenRepository();

        /// <summary>
        /// One lock object per API name serializes renewals.
        /// </summary>
        private readonly ConcurrentDictionary<string, object> namedLocks = new ConcurrentDictionary<string, object>();

        public HttpAuthenticator(string apiName, IPosCredentials credentials, PosHttpClientOptions httpClientOptions)
        {
            if (string.IsNullOrWhiteSpace(apiName))
            {
                throw new ArgumentException($"{nameof(apiName)} can not be null, empty or consist only of white-spaces");
            }

            if (httpClientOptions == null)
            {
                throw new ArgumentNullException(nameof(httpClientOptions));
            }

            // Rejects a missing address as well as any address that is not absolute.
            if (string.IsNullOrWhiteSpace(httpClientOptions.BaseAddress) ||
                !Uri.TryCreate(httpClientOptions.BaseAddress, UriKind.Absolute, out var resultUri))
            {
                throw new ArgumentException($"{nameof(httpClientOptions.BaseAddress)} must be specified as correct Absolute uri");
            }

            // The auth path is appended to the base later, so the base may only be the root.
            if (ContainsPath(resultUri))
            {
                throw new ArgumentException($"{nameof(httpClientOptions)}.{nameof(httpClientOptions.BaseAddress)} must contains only hostname and port. Example: http://localhost:9080. Current value: {httpClientOptions.BaseAddress}");
            }

            this.credentials = credentials ?? throw new ArgumentNullException(nameof(credentials));

            // Requests are built without a RequestUri, so HttpClient sends them to this
            // BaseAddress itself.
            this.client = new System.Net.Http.HttpClient
            {
                Timeout = httpClientOptions.Timeout,
                BaseAddress = new Uri(resultUri, BasePath),
            };

            // The schema is sent on every auth request made by this client.
            this.client.DefaultRequestHeaders.Add(HeaderName.SchemaHeaderName, credentials.Schema);

            this.policy = PolicyCreator.CreateSyncRetry(httpClientOptions.RetryCount);

            this.apiName = apiName;
        }

        public async Task RenewSessionToken(CancellationToken cancellationToken)
        {
            // A snapshot taken before the lock; it is compared against the cache once the lock is
            // held.
            var hadToken = this.sessionTokenRepository.TryGet(this.apiName, out string staleToken);

            var lockObject = this.namedLocks.GetOrAdd(this.apiName, new object());
            lock (lockObject)
            {
                // The token is cleared only if it is still the one seen before waiting, so a token
                // renewed by another caller in the meantime is kept.
                if (hadToken && this.sessionTokenRepository.TryGet(this.apiName, out string currentToken) && currentToken == staleToken)
                {
                    this.sessionTokenRepository.Clear(this.apiName);
                }

                if (!this.sessionTokenRepository.TryGet(this.apiName, out string _))
                {
                    HttpResponseMessage response;

                    try
                    {
                        // A new request message is built on each attempt because HttpClient
                        // refuses to send the same message twice.
                        response = this.policy.Execute(() =>
                        {
                            var request = new HttpRequestMessage
                            {
                                Method = HttpMethod.Post,
                                Content = new StringContent(JsonConvert.SerializeObject(this.credentials)),
                            };

                            request.Headers.Add(HeaderName.ApiNameHeader, this.apiName);

                            // await is not permitted inside a lock statement, so the send is
                            // waited on synchronously.
                            return this.client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken).Result;
                        });
                    }
                    catch (Exception ex)
                    {
                        // Any failure, including cancellation or the timeout, surfaces as
                        // InvalidOperationException with the cause as inner exception.
                        throw new InvalidOperationException($"Error on get session key: {ex.Message}", ex);
                    }

                    // Reached only with the response the retry policy finally returns.
                    if (!response.IsSuccessStatusCode)
                    {
                        throw new InvalidOperationException("The number of authentications attempts was exceeded. Looks like credentials are not valid");
                    }

                    // The whole response body is taken as the token.
                    var sessionToken = response.Content.ReadAsStringAsync().Result;
                    TimeSpan relativeLifetime;
                    if (response.Headers.TryGetValues(HeaderName.SessionTokenRelativeLifeTime, out var values))
                    {
                        // Example: a header value of 00:05:00 gives a cached lifetime of 4 minutes
                        // 59.7 seconds.
                        if (TimeSpan.TryParse(values.First(), System.Globalization.CultureInfo.InvariantCulture, out var keyLifeTimeFromResponse))
                        {
                            relativeLifetime = keyLifeTimeFromResponse - this.defaultTransportDelay;
                        }
                        else
                        {
                            relativeLifetime = this.defaultTokenLifeTime;
                        }
                    }
                    else
                    {
                        relativeLifetime = this.defaultTokenLifeTime;
                    }

                    this.sessionTokenRepository.Add(sessionToken, this.apiName, relativeLifetime);
                }
            }
        }

        public async Task AuthenticateAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            // Removing any previous value first means a request sent again carries exactly one,
            // current token.
            request.Headers.Remove(HeaderName.SessionHeaderName);

            if (this.sessionTokenRepository.TryGet(this.apiName, out var sessionToken))
            {
                request.Headers.Add(HeaderName.SessionHeaderName, sessionToken);
                return;
            }

            await this.RenewSessionToken(cancellationToken).ConfigureAwait(false);

            // Renewal only fills the cache, so the token is read back from it here.
            if (this.sessionTokenRepository.TryGet(this.apiName, out var renewedSessionToken))
            {
                request.Headers.Add(HeaderName.SessionHeaderName, renewedSessionToken);
            }
            else
            {
                throw new InvalidOperationException("Token not found");
            }
        }

        private static class HeaderName
        {
            public const string ApiNameHeader = "Service";
            public const string SchemaHeaderName = "ValidationSchema";
            public const string SessionHeaderName = "Session";
            public const string SessionTokenRelativeLifeTime = "TokenRelativeLifeTime";
        }

        private static bool ContainsPath(Uri uri)
        {
            return uri.AbsolutePath != "/";
        }
    }
}
