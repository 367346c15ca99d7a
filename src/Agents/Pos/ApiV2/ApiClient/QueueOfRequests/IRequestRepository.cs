using System.Collections.Generic;
using Agents.Pos.ApiV2.ApiClient.Batching;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    /// <summary>
    /// Сохраняет запросы в очередь и выполняет их по очереди
    /// </summary>
    public interface IRequestRepository
    {
        List<UndoneRequest> GetUndoneRequests();
        void Remove(UndoneRequest request);

        /// <summary>
        /// Взять запрос от исполнения и пометить как забранный
        /// </summary>
        UndoneRequest AddScheduledRequest(BatchRequestInQueue request);
    }
}
