/*
 * HTTP exception carrying a server business error; its message joins Message and Description with
 * a colon, and the queue never resends it.
 */
using Pos.Api.v2.Contracts.ApiSender;
using TinyClient;

namespace Agents.Pos.ApiV2.ApiClient.Exceptions
{
    public class ServerBusinessHttpException : TinyHttpException
    {
        public ServerBusinessHttpException(IHttpResponse response, JsonError error) : base(response, error.Message + ": " + error.Description)
        {
            Error = error;
        }

        public JsonError Error { get; }
    }
}
