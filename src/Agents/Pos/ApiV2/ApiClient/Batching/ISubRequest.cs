/*
 * Builds the wire request for one batch entry from its batch position.
 */
using Agents.Pos.ApiV2.ApiClient.Client;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    public interface ISubRequest
    {
        PosApiRequest GetRequest(int batchIndex);
    }
}
