using System;
using Agents.Pos.ApiV2.ApiClient.Batching;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    /// <summary>
    /// Сохраняет запросы в очередь и выполняет их по очереди
    /// </summary>
    public interface IRequestQueue
    {
        bool WaitUntilCurrentQueueIsDone(TimeSpan timeout);
        void WaitUntilCurrentQueueIsDoneOrThrow(TimeSpan? timeout = null);
        /// <summary>
        /// BatchSender treats an empty Results array from this call as no answers and keeps the
        /// defaults.
        /// </summary>
        Response ExecuteQueued(BatchRequestInQueue batch);
        void ExecuteQueuedNoWait(BatchRequestInQueue request);
    }
}
