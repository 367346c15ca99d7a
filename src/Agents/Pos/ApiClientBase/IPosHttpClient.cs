/*
 * Contract for sending POS API requests, plain or authenticated with a session key, while exposing
 * online/offline service state.
 */
using Agents.Pos.Common;
using TinyClient;


namespace Agents.Pos.ApiClientBase
{
    public interface IPosHttpClient
    {
        IHttpResponse Send(HttpClientRequest request);
        IHttpResponse SendWithSessionKey(HttpClientRequest request, int maxSessionRetryCount = 3);
        IServiceState ServiceState { get; }
    }
}
