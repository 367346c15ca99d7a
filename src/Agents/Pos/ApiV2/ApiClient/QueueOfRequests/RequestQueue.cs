/*
 * Sends batch requests through an OperationsQueue, storing each in a repository first so that
 * undone requests are queued again by Start. Each queued item is a RetrieRequestOperation that
 * retries with DelayCalculator. The task the queue tracks completes after the first send attempt;
 * if that result is final, the stored request is removed and a failure raises OnBadRequest.
 * ExecuteQueued blocks the caller for at most SyncCallTimeout, and fails fast when the service is
 * unavailable or the queue is expected to stay busy too long.
 */
using Agents.AsyncQueue;
using Agents.AsyncQueue.Interfaces;
using Agents.AsyncQueue.ValueTypes;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using NLog;
using System;
using System.Net;
using System.Threading.Tasks;
using TinyClient;


namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public class RequestQueue : IRequestQueue, IDisposable
    {
        /// <summary>
        /// Every operation is enqueued here; its own DelayCalculator sets the pause between
        /// successful calls.
        /// </summary>
        private readonly OperationsQueue operationsQueue;

        /// <summary>
        /// Called once per queued request, so each operation gets whatever client the locator
        /// returns at that moment.
        /// </summary>
        private readonly Func<IPosApiClient> clientLocator;

        /// <summary>
        /// Stores each request before it is queued and drops it once its result is final or the
        /// wait faults; Start reloads whatever is left.
        /// </summary>
        private readonly IRequestRepository requestRepository;

        /// <summary>
        /// Defaults to always available; when it returns false, ExecuteQueued throws a 503
        /// TinyHttpException without storing or queuing the request.
        /// </summary>
        private readonly Func<bool> isServiceAvaliableChecker;

        /// <summary>
        /// Retry delay handed to every RetrieRequestOperation, bounded linear from zero up to 6
        /// seconds.
        /// </summary>
        public DelayCalculator DelayCalculator { get; set; } = DelayCalculator
            .CreateBoundedLinearDelay(TimeSpan.Zero, TimeSpan.FromSeconds(6), 0, 20);

        private readonly ILogger log;

        public RequestQueue(
            Func<IPosApiClient> clientLocator,
            IRequestRepository requestRepository,
            Func<bool> isServiceAvaliableChecker = null)
        {
            log = LogManager.GetLogger(GetType().Name);

            // Pause between successful calls, exposed through
            // DelayBetweenSuccessfullCallsCalculator.
            operationsQueue = new OperationsQueue
            {
                DelayCalculator = DelayCalculator.CreateBoundedLinearDelay(TimeSpan.Zero, TimeSpan.FromSeconds(1.5), 3, 13)
            };
            this.clientLocator = clientLocator;
            this.isServiceAvaliableChecker = isServiceAvaliableChecker ?? (() => true);

            this.requestRepository = requestRepository;

            // Zero makes every ExecuteQueued call throw QueueBusyTimeoutException at once.
            SyncCallTimeout = TimeSpan.FromSeconds(3); // по умолчанию
        }

        /// <summary>
        /// The object initializer runs after the constructor, so syncTimeout replaces the 3-second
        /// default.
        /// </summary>
        public static RequestQueue Create(Func<IPosApiClient> clientLocator, IRequestRepository requestRepository,
            TimeSpan syncTimeout, Func<bool> isServiceAvaliableChecker = null)
        {
            return new RequestQueue(clientLocator, requestRepository, isServiceAvaliableChecker)
            {
                SyncCallTimeout = syncTimeout
            };
        }


        /// <summary>
        /// Wraps one fixed client in a locator, so every operation uses that instance; the 3-second
        /// timeout is kept.
        /// </summary>
        public static RequestQueue Create(IPosApiClient api, IRequestRepository requestRepository,
            Func<bool> isServiceAvaliableChecker = null)
        {
            return new RequestQueue(() => api, requestRepository, isServiceAvaliableChecker);
        }

        public DelayCalculator DelayBetweenSuccessfullCallsCalculator
        {
            get { return operationsQueue.DelayCalculator; }
            set { operationsQueue.DelayCalculator = value; }
        }

        public TimeSpan SyncCallTimeout { get; set; }

        public bool IsStarted => operationsQueue.IsStarted;

        /// <summary>
        /// Re-queues each stored undone request without saving it again, since it already has a
        /// repository id, and only then starts the queue. A repository failure is logged and
        /// rethrown, and the queue is then not started.
        /// </summary>
        public void Start()
        {
            log.Debug("Start loading saved requests..");

            try
            {
                var undoneOperations = requestRepository.GetUndoneRequests();

                foreach (var operation in undoneOperations)
                {
                    // The task is not awaited; a reloaded request reports only through repository
                    // removal and OnBadRequest.
                    ExecuteQueuedAsync(operation);
                }
                log.Debug("Requests loaded: " + undoneOperations.Count);
            }
            catch (Exception e)
            {
                log.Error(e, "Requests loading failed. Remove ClientDb and retry the operation");
                throw;
            }

            // Запуск очереди задач
            operationsQueue.Start();
        }

        public event Action<object, BadRequest> OnBadRequest;

        /// <summary>
        /// Checks run in this order: null batch, zero timeout, service availability, expected busy
        /// time; the request is stored and queued only if the availability check passes.
        /// </summary>
        public Response ExecuteQueued(BatchRequestInQueue batch)
        {
            if (batch == null)
            {
                throw new ArgumentNullException("batch");
            }

            if (SyncCallTimeout == TimeSpan.Zero)
            {
                throw new QueueBusyTimeoutException("Call timeout equals zero");
            }

            if (!isServiceAvaliableChecker())
            {
                log.Debug("Do not wait for the result of the call: service not available.");
                throw CreateHttpException("Service not available", HttpStatusCode.ServiceUnavailable);
            }

            // Example: with SyncCallTimeout 3 s and an expected busy time of 5 s, the request is
            // still stored and queued, but the caller gets QueueTooBusyToPerformRequestException
            // at once.
            var timeout = operationsQueue.MinQueueBusyTime();
            if (timeout > SyncCallTimeout)
            {
                SaveToDbAndExecuteQueuedAsync(batch);
                log.Warn(string.Format("Queue is too busy for timeout {0}. Queue will be released after {1}. Request will be performed without the results", SyncCallTimeout, timeout));
                throw new QueueTooBusyToPerformRequestException(string.Format("Queue is too busy for timeout {0}. Queue will be released after {1}", SyncCallTimeout, timeout));
            }

            var task = SaveToDbAndExecuteQueuedAsync(batch);
            try
            {
                // HACK: sync wait for async execution. Do not use await directly since queue is single threaded
                bool waitingResult = task.Wait(SyncCallTimeout);
                // A timed-out wait leaves the operation queued and stored; only the caller stops
                // waiting.
                if (!waitingResult)
                {
                    log.Warn(string.Format("Do not wait for the result of the call: timeout ({0})", SyncCallTimeout));
                    throw new QueueBusyTimeoutException("Operation executes too long");
                }
            }
            catch (AggregateException e)
            {
                // Unwraps the fault so callers see the underlying exception rather than an
                // AggregateException.
                throw e.GetBaseException();
            }

            // Reached only when the first attempt finished in time; a failure held in the result
            // becomes an exception here.
            ThrowIfTaskFailed(task);

            // Not null here, because ThrowIfTaskFailed throws a 503 on a missing response.
            return task.Result.ResponseOrDefault;
        }

        /// <summary>
        /// Stores and queues without waiting; a final failure reaches listeners only through
        /// OnBadRequest.
        /// </summary>
        public void ExecuteQueuedNoWait(BatchRequestInQueue request)
        {
            SaveToDbAndExecuteQueuedAsync(request);
        }

        /// <summary>
        /// An empty, unstarted queue counts as released at once; otherwise the expected busy time
        /// must be strictly below the timeout.
        /// </summary>
        public bool WillQueueBeReleasedIn(TimeSpan timeout)
        {
            if (operationsQueue.Count == 0 && !operationsQueue.IsStarted)
            {
                return true;
            }

            return operationsQueue.MinQueueBusyTime() < timeout;
        }

        /// <summary>
        /// Returns false without waiting when the expected busy time is at least the timeout, and
        /// also when the wait is cancelled; other faults are rethrown as AggregateException.
        /// </summary>
        public bool WaitUntilCurrentQueueIsDone(TimeSpan timeout)
        {
            if (operationsQueue.Count == 0 && !operationsQueue.IsStarted)
            {
                return true;
            }

            var queueBusyTime = operationsQueue.MinQueueBusyTime();
            if (queueBusyTime >= timeout)
            {
                log.Debug(string.Format("WaitUntilCurrentQueueIsDone: Queue will be busy for {0}", queueBusyTime));
                return false;
            }

            try
            {
                // Task.Wait returns false when the timeout passes and throws AggregateException on
                // fault or cancellation.
                return operationsQueue.WaitUntilCurrentQueueIsDoneAsync().Wait(timeout);
            }
            catch (AggregateException e)
            {
                if (e.GetBaseException() is TaskCanceledException)
                    return false;
                throw;
            }
        }

        /// <summary>
        /// Uses two thirds of the timeout as the budget for both steps. Example: with the default 3
        /// s, the queue must be expected free in under 2 s, or
        /// QueueTooBusyToPerformRequestException is thrown; it must then drain within 2 s, or
        /// QueueBusyTimeoutException is thrown.
        /// </summary>
        public void WaitUntilCurrentQueueIsDoneOrThrow(TimeSpan? timeout = null)
        {
            var usedTimeout = timeout ?? SyncCallTimeout;
            var expectedQueueBusyTime = TimeSpan.FromMilliseconds(usedTimeout.TotalMilliseconds / 1.5);

            if (!WillQueueBeReleasedIn(expectedQueueBusyTime))
            {
                throw new QueueTooBusyToPerformRequestException(
                    "Queue is busy. Queue will not be released in " + expectedQueueBusyTime);
            }

            if (!WaitUntilCurrentQueueIsDone(expectedQueueBusyTime))
            {
                throw new QueueBusyTimeoutException(
                    "Queue is busy. Queue was not released in " + expectedQueueBusyTime);
            }
        }


        public void Dispose()
        {
            operationsQueue.Dispose();
        }

        /// <summary>
        /// Builds an HTTP exception around an empty response that carries only the status code, so
        /// local failures look like a server answer to callers.
        /// </summary>
        static TinyHttpException CreateHttpException(string message, HttpStatusCode code)
        {
            return new TinyHttpException(
                new TinyClient.Response.EmptyResponse(new TinyClient.Response.ResponseInfo(code)),
                message);
        }

        /// <summary>
        /// Stores first, so the request can be reloaded by Start if it is never completed.
        /// </summary>
        private Task<RetrieResult<Response>> SaveToDbAndExecuteQueuedAsync(BatchRequestInQueue request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            var savedRequest = requestRepository.AddScheduledRequest(request);

            return ExecuteQueuedAsync(savedRequest);
        }

        private Task<RetrieResult<Response>> ExecuteQueuedAsync(UndoneRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException("request");
            }

            // The client is looked up each time a request is queued.
            var operation = new RetrieRequestOperation(clientLocator(), request, DelayCalculator, log);

            // The enqueue task is not kept; the caller tracks the operation through its first-send
            // task.
            operationsQueue.EnqueueAsync(operation);
            var batchTask = operation.WaitUntilRequestFirstSentAsync();

            return RemoveRequestAfterOperationIsDone(request, batchTask);
        }

        /// <summary>
        /// Bridges the first-send task to a new task, so that repository cleanup and OnBadRequest
        /// run before callers see the result.
        /// </summary>
        private Task<RetrieResult<Response>> RemoveRequestAfterOperationIsDone(UndoneRequest request,
            Task<RetrieResult<Response>> res)
        {
            TaskCompletionSource<RetrieResult<Response>> tcs = new TaskCompletionSource<RetrieResult<Response>>();

            res.ContinueWith((t) =>
            {
                // Removed only when the first result is final; a result that is not final leaves
                // the stored request in place.
                if (t.Result.IsDone)
                {
                    requestRepository.Remove(request);
                    var report = t.Result.FailureReportOrNull;
                    if (report != null)
                    {
                        var exception = report.Error;
                        // Handlers run inside this continuation, before the returned task gets its
                        // result.
                        OnBadRequest?.Invoke(this,
                            new BadRequest(request, exception, (int?)(exception as TinyHttpException)?.Code));
                    }
                }

                tcs.SetResult(t.Result);
            }, TaskContinuationOptions.NotOnFaulted);

            // On fault the stored request is removed and the task's AggregateException is passed
            // to the returned task.
            res.ContinueWith((t) =>
            {
                requestRepository.Remove(request);
                if (t.IsCanceled)
                    tcs.SetCanceled();
                else
                    tcs.SetException(t.Exception);
            }, TaskContinuationOptions.OnlyOnFaulted);

            return tcs.Task;
        }

        /// <summary>
        /// Maps the result to caller exceptions: a timeout becomes QueueBusyTimeoutException, an
        /// HTTP error is rethrown as is, a WebException becomes a 503, any other error is rethrown,
        /// and a missing response also becomes a 503.
        /// </summary>
        static void ThrowIfTaskFailed(Task<RetrieResult<Response>> task)
        {
            var exception = task.Result.FailureReportOrNull?.Error;
            if (exception is TinyTimeoutException)
            {
                throw new QueueBusyTimeoutException("Operation executes too long");
            }

            if (exception is TinyHttpException)
            {
                throw exception;
            }

            if (task.Result.FailureReportOrNull?.Error is WebException)
            {
                throw CreateHttpException("Service not avaliable", HttpStatusCode.ServiceUnavailable);
            }

            if (exception != null)
                throw exception;

            if (task.Result.ResponseOrDefault == null)
            {
                throw CreateHttpException("Service not avaliable", HttpStatusCode.ServiceUnavailable);
            }
        }
    }
}
