using System;
using NLog;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;

namespace Agents.Pos.ApiV2.ApiClient.Batching
{
    public class BatchSender
    {
        private readonly IPosApiClient client;
        private readonly IRequestQueue queue;
        private readonly BatchRequestFactory requestMiddleware;
        private readonly TimeSpan syncTimeout;
        private readonly ILogger log;

        public BatchSender(IPosApiClient client, IRequestQueue queue, BatchRequestFactory requestMiddleware, TimeSpan syncTimeout)
        {
            this.client = client;
            this.queue = queue;
            this.requestMiddleware = requestMiddleware;
            this.syncTimeout = syncTimeout;
            this.log = LogManager.GetLogger(GetType().FullName);
        }

        /// <summary>
        /// Синхронное выполнение - мы ждём пока все запросы из списка executables отработают
        /// Если произошла ошибка мы её получим в этом же потоке
        /// </summary>
        /// <param name="batch"></param>
        /// <param name="timeout"></param>
        public void Execute(Batch batch, TimeSpan? timeout = null)
        {
            // Build runs before sending, so even if Send throws, the batch cannot be executed
            // again.
            var result = batch.Build();
            var subResults = client.Send(
                requestMiddleware.CreateRequest(result.GetRequests()),
                timeout ?? syncTimeout);

            // If Send throws, this is skipped: the result is never marked done and every answer
            // stays at its default.
            result.SetDone(subResults);
        }

        /// <summary>
        /// Execute - переход из источника ответов к ответам
        /// </summary>
        public void Execute(ISubRequest subRequest)
        {
            // Passing no timeout makes the main overload fall back to syncTimeout.
            Execute(new Batch(subRequest));
        }

        /// <summary>
        /// Execute - переход из источника ответов к ответам
        /// </summary>
        public void Execute(ISubRequest[] subRequests, TimeSpan? timeout = null)
        {
            Execute(new Batch(subRequests), timeout ?? syncTimeout);
        }

        /// <summary>
        /// Execute - переход из источника ответов к ответам
        /// </summary>
        public SubrequestResult<T> Execute<T>(ISubRequest<T> subRequest)
        {
            var batch = new Batch();
            var res = batch.Add(subRequest);
            // The returned result is readable after this call; GetAnswer yields the default if the
            // sub-response was empty.
            Execute(batch);
            return res;
        }

        /// <summary>
        /// Асинхронное выполнение - мы как выполняем наш батч, через очередь запросов,
        /// это позволяет гарантировать сохранность заказа (то что он будет отправлен на сервер)
        /// в случае сбоя клиента, при последующем запуске перед основной работой
        /// ДМ будет отправлять эти сохранённые ранее батчи
        /// 
        /// Note: C настоящим подходом приходится очень быть очень осторожным, так как здесь нет никакого
        /// разделения по контекстам, по этому при кооперативной обработке нескольки запросов параллельно, 
        /// 
        /// Должно быть понятно, что количество заказов ограничено, и порядок отправки тоже должен быть.
        /// Если заказ открыт - не рекомендуется внешнее обновление, либо его стоит отправлять через очередь запросов
        /// </summary>
        public void ExecuteQueued(Batch batch, string operationName, Guid orderId)
        {
            // A batch run through the queue is also built here and cannot be sent again.
            var result = batch.Build();

            var request = requestMiddleware.CreateRequest(result.GetRequests());
            var batchInQueue = new BatchRequestInQueue(operationName, request, orderId);
            try
            {
                var response = queue.ExecuteQueued(batchInQueue);
                // An empty Results array sets no answers; the finally block below still marks the
                // batch done, so answers read as defaults.
                if (response.Results.Length > 0)
                {
                    result.SetDone(response.Results);
                }
            }
            catch (Exception ex)
            {
                log.Debug($"Batch Request failed {batchInQueue}. Cause: {ex.Message}");
                throw;
            }
            finally
            {
                // render it as done
                if (!result.Executed)
                {
                    result.SetDone();
                }
            }
        }

        public void ExecuteQueuedNoWait(ISubRequest subRequest, string operationType, Guid orderId)
        {
            ExecuteQueuedNoWait(new Batch(subRequest), operationType, orderId);
        }

        /// <summary>
        /// запустить выполнение batch в фоне
        /// </summary>
        public void ExecuteQueuedNoWait(Batch batch, string operationType, Guid orderId)
        {
            var result = batch.Build();
            var request = requestMiddleware.CreateRequest(result.GetRequests());
            var batchInQueue = new BatchRequestInQueue(operationType, request, orderId);
            queue.ExecuteQueuedNoWait(batchInQueue);
            // Marked done right after queueing, before any server response; answers are never set
            // here, so every GetAnswer returns its default.
            result.SetDone();
        }

        public void WaitUntilCurrentQueueIsDoneOrThrow(TimeSpan? timeout = null)
        {
            queue.WaitUntilCurrentQueueIsDoneOrThrow(timeout);
        }
    }
}
