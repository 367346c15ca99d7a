/*
 * Obtains and caches a session key from the older auth endpoint, sending login and secret as query
 * parameters of a GET request. GetSessionKey returns the cached key while it is unexpired.
 * Otherwise it fetches a new one under a lock and checks again inside it, so concurrent callers
 * trigger a single request. A key counts as valid for a fixed ten minutes after a successful
 * fetch. ResetSessionKey clears it so the next call fetches again.
 */
using System;
using System.Diagnostics;
using System.Net;
using NLog;
using TinyClient;
using TinyClient.Client;


namespace Agents.Pos.ApiClientBase.OldPosApiV2Session
{
    public sealed class SessionKeyHolderPosApiV2: ISessionKeyHolder
    {
        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Fixed validity period after each renewal; nothing in the response changes it.
        /// </summary>
        private readonly TimeSpan sessionKeyRenewTimeout = TimeSpan.FromMinutes(10);
        /// <summary>
        /// Starts at MinValue so the first GetSessionKey call always fetches a key.
        /// </summary>
        private DateTime SessionValidTime { get; set; } = DateTime.MinValue;
        private readonly object syncObj = new object();
        private readonly string authUri;
        private readonly PosApiV2Credentials credentials;
        private string sessionKey;
        public HttpClient client;
        private readonly ILogger log;

        public SessionKeyHolderPosApiV2(string authUri, PosApiV2Credentials credentials, TimeSpan timeout)
        {
            if (credentials == null) throw new ArgumentNullException(nameof(credentials));
            if (authUri == null) throw new ArgumentException("authUri must be defined.");
            // Request bodies are Deflate-compressed and responses Deflate-decoded; exceptions
            // raised asynchronously inside the client are only logged.
            var clientBuilder = HttpClient.Create(authUri)
                                          .WithKeepAlive(true)
                                          .WithRequestTimeout(timeout)
                                          .WithCustomDecoder(ClientEncoders.Deflate)
                                          .WithUnderlyingAsyncExceptionHandler(LogException)
                                          .WithRequestMiddleware(r => r.AddContentEncoder(ClientEncoders.Deflate));
            client = clientBuilder.Build();
            log = LogManager.GetLogger(GetType().FullName);


            this.authUri = authUri;
            this.credentials = credentials;
        }

        /// <summary>
        /// maxRequestTimeout, when given, replaces the client's default timeout for this auth
        /// request only.
        /// </summary>
        public string GetSessionKey(TimeSpan? maxRequestTimeout)
        {
            // Unlocked fast path; the check repeats inside the lock because another thread may
            // have renewed the key while this one waited.
            if (IsSessionValid())
            {
                return sessionKey;
            }
            lock (syncObj)
            {
                if (IsSessionValid())
                {
                    return sessionKey;
                }
                var sw = Stopwatch.StartNew();
                // The empty path targets the base URI given to the client, with the credentials
                // carried as query parameters.
                var url = HttpClientRequest.Create(HttpMethod.Get, "")
                    .AddUriParam("userId", credentials.Login)
                    .AddUriParam("userSecret", credentials.Password);
                if (maxRequestTimeout.HasValue)
                {
                    url.SetTimeout(maxRequestTimeout.Value);
                }
                var response = client.Send(url);
                if (response.Is2xx())
                {
                    // The body is read as a JSON string, so a quoted token yields the bare key.
                    sessionKey = response.GetJsonObject<String>();
                    // Uses the local clock: a renewal at time t keeps the key usable until t plus
                    // ten minutes.
                    SessionValidTime = DateTime.Now + sessionKeyRenewTimeout;
                    log.Debug($"Session key renewed at {sw.ElapsedMilliseconds} ms.");
                    return sessionKey;
                }
                // A 403 gets a message naming the URI and login so bad credentials are
                // recognisable; any other non-2xx status throws a plain TinyHttpException.
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var msg = "Access to '" + authUri + "' denied for '" + credentials.Login + "'. Verify the login/password.";
                    throw new TinyHttpException(response, msg);
                }
                throw new TinyHttpException(response);
            }
        }

        /// <summary>
        /// Requires both an unexpired time and a non-empty key, so a 2xx with an empty body forces
        /// a fetch on the next call.
        /// </summary>
        private bool IsSessionValid() => DateTime.Now < SessionValidTime && !string.IsNullOrEmpty(sessionKey);

        /// <summary>
        /// PosHttpClient calls this after a 403 so that the next GetSessionKey logs in again.
        /// </summary>
        public void ResetSessionKey()
        {
            lock (syncObj)
            {
                //Setting SessionValidTime to MinValue to prevent invalid key usage
                SessionValidTime = DateTime.MinValue;
                sessionKey = null;
            }
        }

        private void LogException(Exception e)
        {
            Logger.Error(e, "Exception on get a session key");
        }
    }

}
