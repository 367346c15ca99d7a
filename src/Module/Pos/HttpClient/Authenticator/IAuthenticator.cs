/*
 * Contract for putting a session token header on requests and for replacing the current token on
 * demand.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Module.Pos.HttpClient.Authenticator
{
    public interface IAuthenticator
    {
        Task AuthenticateAsync(HttpRequestMessage request, CancellationToken cancellationToken);

        Task RenewSessionToken(CancellationToken cancellationToken);
    }
}
