/*
 * Runs operations strictly in enqueue order on one background worker and pauses between them for a
 * delay that grows with the number still waiting. Each operation is held in three places: a queue
 * for Count and the tail lookup, the wait-time calculator for busy-time estimates, and the
 * ExecutionQueue that drives HandleNext. EnqueueAsync adds to all three under one lock so their
 * orders match, and HandleNext removes the head of the first two once handling, including the
 * pause, ends. Dispose cancels the shared token, gives the worker up to 100 ms to drain, then
 * drops what remains.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Agents.AsyncQueue.Interfaces;
using NLog;
using Agents.AsyncQueue;


namespace Agents.AsyncQueue {
    /// <summary>
    /// 1. if queue is empty - wait
    /// 2. execute delay betweener operations
    /// 3. execute from operation from queue head
    /// 4. repeat
    /// </summary>
    public class OperationsQueue : IDisposable {
        readonly CancellationTokenSource cancellationTokensource;
        readonly private ExecutionQueue<IOperation> runQueue;
        readonly ConcurrentQueue<IOperation> operationsQueue = new ConcurrentQueue<IOperation>();
        readonly QueueWaitTimeCalculator waitTimeCalculator;
        readonly object enqueueLock = new object();

        public OperationsQueue() {
            {
                Logger log = LogManager.GetLogger(GetType().Name);
                runQueue = new ExecutionQueue<IOperation>(HandleNext);
                runQueue.OnThreadException += (s, e) => log.Error(e, "Operation queue exception has been thrown");
            }
            cancellationTokensource = new CancellationTokenSource();
            waitTimeCalculator = new QueueWaitTimeCalculator();
            // Default: no pause while three or fewer operations wait, rising linearly to 2 s at
            // twenty or more.
            DelayCalculator = DelayCalculator.CreateBoundedLinearDelay(TimeSpan.Zero, TimeSpan.FromSeconds(2), 3, 20);
        }

        public ISleeper InteroperationSleeper { get; set; } = new ThreadSleeper();

        public bool IsStarted {
            get { return runQueue.IsStarted; }
        }

        public TimeSpan MinQueueBusyTime() {
            return waitTimeCalculator.CalcMinQueueBusyTime(DelayCalculator);
        }

        public int Count {
            get { return operationsQueue.Count; }
        }

        public DelayCalculator DelayCalculator { get; set; }

        public void Dispose() {
            cancellationTokensource.Cancel();
            runQueue.WaitForEmptyQueue(100);
            runQueue.Dispose();

            while(!operationsQueue.IsEmpty) {
                IOperation item;
                operationsQueue.TryDequeue(out item);
            }
        }

        public void Start() {
            runQueue.Start();
        }

        public bool WaitForEmptyQueue(int msec) { return runQueue.WaitForEmptyQueue(msec); }

        public Task WaitUntilCurrentQueueIsDoneAsync() {
            if(!runQueue.IsStarted && runQueue.Count == 0)
                return CreateCompletedTask(result: true);

            // Waits only on the tail as seen now; operations enqueued later are not included.
            var lastOperation = operationsQueue.LastOrDefault();
            if(lastOperation == null)
                return CreateCompletedTask(result: true);
            var cs = new TaskCompletionSource<bool>();
            Task t = lastOperation.WaitUntilOperationIsDoneAsync();
            // Together the two continuations cover faulted, canceled and successful completion, so
            // the returned task ends with true whenever the tail operation's task completes.
            t.ContinueWith(_ => cs.TrySetResult(result: true), TaskContinuationOptions.OnlyOnFaulted);
            t.ContinueWith(_ => cs.TrySetResult(result: true), TaskContinuationOptions.NotOnFaulted);
            if(t.IsCompleted)
                cs.TrySetResult(result: true);
            return cs.Task;
        }

        private static Task CreateCompletedTask<T>(T result) {
            var cs = new TaskCompletionSource<T>();
            cs.SetResult(result);
            return cs.Task;
        }

        public Task EnqueueAsync(IOperation operation) {
            if(cancellationTokensource.IsCancellationRequested)
                throw new ObjectDisposedException("RequestQueueWithRetries");

            lock(enqueueLock) {
                operationsQueue.Enqueue(operation);
                waitTimeCalculator.SetEnqueued(operation);
                runQueue.Enqueue(operation);
            }
            return operation.WaitUntilOperationIsDoneAsync();
        }

        private void HandleNext(IOperation item) {
            try {
                waitTimeCalculator.SetExecutingStarted(item);
                item.ExecuteWith(cancellationTokensource.Token);
                if(cancellationTokensource.Token.IsCancellationRequested)
                    return;
                // runQueue no longer holds this item, so the count is the number of operations
                // behind it. For example, eight waiting gives about 588 ms with the default
                // calculator.
                var delay = DelayCalculator.GetFor(runQueue.Count);
                waitTimeCalculator.SetInteroperationDelayStarted(delay);
                InteroperationSleeper.Sleep(delay);
            } finally {
                IOperation lastOperation;
                operationsQueue.TryDequeue(out lastOperation);
                // The heads of both queues must match because EnqueueAsync keeps them in the same
                // order. A mismatch throws, and ExecutionQueue passes that exception to the
                // logging handler.
                if(ReferenceEquals(lastOperation, item) == false)
                    throw new InvalidOperationException("lastOperation does not equals to item");
                waitTimeCalculator.SetHandlingDone(item);
            }
        }
    }
}
