/*
 * Settings for SessionKeyHolder's auth client, validated at construction: the URI must be
 * non-blank and the credentials locator non-null. Keep-alive and timeout are passed through to the
 * HTTP client unchecked.
 */
using System;


namespace Agents.Pos.ApiClientBase
{
    public class SessionKeyHolderOptions
    {
        public string AuthUri { get; }

        /// <summary>
        /// The property name starts with a Cyrillic letter, so references must spell it exactly as
        /// declared.
        /// </summary>
        public CredentialsLocator СredentialsLocator { get; }

        public bool KeepAlive { get; }

        public TimeSpan Timeout { get; }

        public SessionKeyHolderOptions(
            string authUri,
            CredentialsLocator сredentialsLocator,
            bool keepAlive,
            TimeSpan timeout)
        {
            if (String.IsNullOrWhiteSpace(authUri)) throw new ArgumentException(nameof(authUri));
            if (сredentialsLocator == null) throw new ArgumentNullException(nameof(сredentialsLocator));

            AuthUri = authUri;
            СredentialsLocator = сredentialsLocator;
            KeepAlive = keepAlive;
            Timeout = timeout;
        }
    }
}
