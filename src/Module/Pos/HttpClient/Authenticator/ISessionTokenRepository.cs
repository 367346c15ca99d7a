/*
 * Token storage per API name: lookup, insert with a relative lifetime, and removal.
 */
using System;

namespace Module.Pos.HttpClient.Authenticator
{
    internal interface ISessionTokenRepository
    {
        bool TryGet(string apiName, out string sessionToken);

        void Add(string token, string apiName, TimeSpan relativeExpirationTime);

        void Clear(string apiName);
    }
}
