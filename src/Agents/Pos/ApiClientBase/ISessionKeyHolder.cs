/*
 * Supplies a cached session key and lets callers discard it.
 */
using System;


namespace Agents.Pos.ApiClientBase
{
    public interface ISessionKeyHolder
    {
        string GetSessionKey(TimeSpan? maxRequestTimeout);
        void ResetSessionKey();
    }
}
