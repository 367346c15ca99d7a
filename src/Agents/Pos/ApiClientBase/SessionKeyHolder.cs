/*
 * Obtains and caches a session key from the POS auth endpoint by posting the current credentials
 * as JSON, tagged with the target API name and the credentials' schema. GetSessionKey returns the
 * cached key while it is unexpired. Otherwise it renews the key under a lock, checking again first
 * so concurrent callers make only one request. The key's lifetime comes from a response header and
 * falls back to ten minutes. ResetSessionKey discards the key so the next call logs in again.
 * Instances are built only through CreateFor, which fixes the API name.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Net;
using NLog;
using TinyClient;
using TinyClient.Client;


namespace Agents.Pos.ApiClientBase
{
    public sealed class SessionKeyHolder: ISessionKeyHolder
    {
        /// <summary>
        /// Factory methods that differ only in the API name sent in the Service header.
        /// </summary>
        public static class CreateFor
        {
            public static SessionKeyHolder PosApiV2(SessionKeyHolderOptions options)
            {
                return new SessionKeyHolder(options, "PosApiV2");
            }
            public static SessionKeyHolder Offliner(SessionKeyHolderOptions options)
            {
                return new SessionKeyHolder(options, "Offliner");
            }
            public static SessionKeyHolder PosSettings(SessionKeyHolderOptions options)
            {
                return new SessionKeyHolder(options, "PosSettings");
            }
        }

        /// <summary>
        /// Relative to options.AuthUri, which is the client's base address.
        /// </summary>
        private const string BasePath = "/api/pos/auth";

        private static class HeaderName
        {
            public const string ApiName = "Service";
            public const string Schema = "ValidationSchema";
            /// <summary>
            /// Response header that carries the key's lifetime as a TimeSpan string.
            /// </summary>
            public const string SessionTokenRelativeLifeTime = "TokenRelativeLifeTime";
        }

        private SessionKeyHolder(SessionKeyHolderOptions options, string apiName)
        {
            if (string.IsNullOrWhiteSpace(apiName)) throw new ArgumentException("apiName must be defined.");
            var clientBuilder = HttpClient.Create(options.AuthUri)
                                          .WithKeepAlive(options.KeepAlive)
                                          .WithRequestTimeout(options.Timeout)
                                          .WithCustomDecoder(ClientEncoders.Deflate)
                                          .WithUnderlyingAsyncExceptionHandler(LogException);
            client = clientBuilder.Build();
            log = LogManager.GetLogger(GetType().FullName);
            authUri = options.AuthUri;
            credentialsLocator = options.СredentialsLocator;
            this.apiName = apiName;
        }

        private static readonly ILogger Logger = LogManager.GetCurrentClassLogger();
        private readonly TimeSpan defaultSessionLifeTime = TimeSpan.FromMinutes(10);
        /// <summary>
        /// MinValue forces a fetch on first use.
        /// </summary>
        private DateTime SessionValidTime { get; set; } = DateTime.MinValue;
        private readonly object syncObj = new object();
        private readonly string authUri;
        private readonly CredentialsLocator credentialsLocator;
        private string sessionKey;
        public HttpClient client;
        private readonly string apiName;
        private readonly ILogger log;

        /// <summary>
        /// maxRequestTimeout, if given, replaces the client's default timeout for the auth call.
        /// </summary>
        public string GetSessionKey(TimeSpan? maxRequestTimeout)
        {
            if (IsSessionValid())
            {
                return sessionKey;
            }
            // Credentials are resolved before taking the lock, each time renewal is needed, so
            // changed credentials take effect at the next renewal. Null credentials throw
            // CredentialsAreUndefinedExcepion before any request is sent.
            var credentials = credentialsLocator.GetOrThrow();
            lock (syncObj)
            {
                // Checks again because another thread may have renewed the key while this one
                // waited for the lock.
                if (IsSessionValid())
                {
                    return sessionKey;
                }
                var sw = Stopwatch.StartNew();
                // The whole credentials object is serialised as the body; the Service header names
                // the API and ValidationSchema carries credentials.Schema.
                var request = HttpClientRequest.Create(HttpMethod.Post, BasePath)
                                               .SetContent(new JsonContent(credentials))
                                               .AddCustomHeader(HeaderName.ApiName, apiName)
                                               .AddCustomHeader(HeaderName.Schema, credentials.Schema);
                if (maxRequestTimeout.HasValue)
                {
                    request.SetTimeout(maxRequestTimeout.Value);
                }
                var response = client.Send(request);
                if (response.Is2xx())
                {
                    // The raw body text is used as the key, unlike SessionKeyHolderPosApiV2, which
                    // parses a JSON string.
                    sessionKey = response.GetStringContentOrNull();
                    var lifeTime = GetSessionLifeTime(response);
                    SessionValidTime = DateTime.Now + lifeTime;
                    log.Debug($"Session key renewed at {sw.ElapsedMilliseconds} ms.");
                    return sessionKey;
                }
                // A 403 gets a message built from the credentials' ToString; any other failure
                // throws the bare TinyHttpException.
                if (response.StatusCode == HttpStatusCode.Forbidden)
                {
                    var msg = $"Access to '{authUri}' denied for '{credentials}'. Verify the login/password.";
                    throw new TinyHttpException(response, msg);
                }
                throw new TinyHttpException(response);
            }
        }

        /// <summary>
        /// Finds the lifetime header case-insensitively, taking the first one if it repeats. For
        /// example, "00:30:00" gives 30 minutes, while a missing or unparsable value gives the
        /// default ten.
        /// </summary>
        private TimeSpan GetSessionLifeTime(IHttpResponse response)
        {
            string readonlys = response.Headers
                .Where(pair => pair.Key.Equals(HeaderName.SessionTokenRelativeLifeTime, StringComparison.OrdinalIgnoreCase))
                .Select(pair => pair.Value)
                .FirstOrDefault();

            TimeSpan lifeTime;
            if (readonlys != null)
            {
                if(!TimeSpan.TryParse(readonlys, CultureInfo.InvariantCulture, out lifeTime)) lifeTime = defaultSessionLifeTime;
            }
            else
            {
                lifeTime = defaultSessionLifeTime;
            }
            return lifeTime;
        }

        /// <summary>
        /// A 2xx with an empty body leaves the key invalid, so the next call fetches again.
        /// </summary>
        private bool IsSessionValid() => DateTime.Now < SessionValidTime && !string.IsNullOrEmpty(sessionKey);

        /// <summary>
        /// Takes the same lock as renewal, so a reset cannot interleave with a key being stored.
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
