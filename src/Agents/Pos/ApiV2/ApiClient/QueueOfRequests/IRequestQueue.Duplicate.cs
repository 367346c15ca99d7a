/*
 * Queue contract RequestQueue implements: start processing, then run a batch and wait.
 */
using Agents.Pos.ApiV2.ApiClient.Client;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public interface IRequestQueue
    {
        void Start();
        Response ExecuteQueued(BatchRequestInQueue request);
    }
}
