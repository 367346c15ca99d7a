/*
 * Runs a request through a caller-supplied action and retries it after growing delays until the
 * action reports done or the token is cancelled. The first attempt's result, exception or
 * cancellation completes WaitFistExecutedAsync; later attempts only decide whether to retry.
 * WaitUntilOperationIsDoneAsync completes once ExecuteWith finishes. An
 * OperationWaitTimeCalculator follows each attempt and sleep so ExpectedToDone can estimate the
 * remaining time.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Agents.AsyncQueue.Interfaces;
using Agents.AsyncQueue.ValueTypes;

namespace Agents.AsyncQueue {
    public class RetrieableOperation<TIn, TOut> : IOperation {
        public ISleeper Sleeper { get; set; } = new ThreadSleeper();
        /// <summary>
        /// Execution time assumed for one attempt when estimating; 10 ms by default.
        /// </summary>
        public TimeSpan ExpectedExecutionTime { get; set; } = TimeSpan.FromMilliseconds(10d);

        public RetrieableOperation(DelayCalculator delayCalculator, Func<TIn, RetrieResult<TOut>> action, TIn request) {
            if(request == null)
                throw new ArgumentNullException("request");
            if(delayCalculator == null)
                throw new ArgumentNullException("delayCalculator");
            if(action == null)
                throw new ArgumentNullException("action");
            
            this.delayCalculator = delayCalculator;
            this.action = action;
            this.request = request;
            firstExecutedCompletionSource = new TaskCompletionSource<RetrieResult<TOut>>();
            executeCompleteCompletionSource = new TaskCompletionSource<bool>();
            waitTimeCalculator = new OperationWaitTimeCalculator();
        }

        public TimeSpan ExpectedToDone() { return waitTimeCalculator.CalcMinExpectedToDone(ExpectedExecutionTime); }

        public Task<RetrieResult<TOut>> WaitFistExecutedAsync() { return firstExecutedCompletionSource.Task; }

        public Task WaitUntilOperationIsDoneAsync() { return executeCompleteCompletionSource.Task; }


        public void ExecuteWith(CancellationToken cancellationToken) {
            try {
                if(TryCancel(cancellationToken))
                    return;
                RetrieResult<TOut> requestResult = PerformRequest();
                firstExecutedCompletionSource.TrySetResult(requestResult);
                // A first result that is not done still completes the first task, with IsDone
                // false, before any retry.
                if(requestResult.IsDone)
                    return;
                if(TryCancel(cancellationToken))
                    return;
                PerformRequestWithRetries(cancellationToken);
                return;
            }
            catch(Exception e) {
                firstExecutedCompletionSource.TrySetException(e);
                return;
            }
            finally {
                waitTimeCalculator.SetDone();
                // ExecuteWith runs at most once per instance, since a second call would throw here
                // on the already completed task.
                executeCompleteCompletionSource.SetResult(result: true);
            }
        }

        readonly Func<TIn, RetrieResult<TOut>> action;
        readonly DelayCalculator delayCalculator;
        readonly TaskCompletionSource<RetrieResult<TOut>> firstExecutedCompletionSource;
        readonly TaskCompletionSource<bool> executeCompleteCompletionSource;
        readonly TIn request;

        private readonly OperationWaitTimeCalculator waitTimeCalculator;

        private void PerformRequestWithRetries(CancellationToken token) {
            int attemptCount = 0;
            while(!token.IsCancellationRequested) {
                // The delay grows with failed retries. With bounds 1 s to 5 s over the default 3
                // to 13, retries 0 to 3 wait 1 s, retry 8 waits 3 s, and retry 13 onward waits 5
                // s.
                TimeSpan delay = delayCalculator.GetFor(attemptCount);
                waitTimeCalculator.SetSleepBeforeExecutionRetries(delay);
                Sleeper.Sleep(delay);
                if(token.IsCancellationRequested)
                    break;
                RetrieResult<TOut> requestResult = PerformRequest();
                if(requestResult.IsDone)
                    return;
                attemptCount++;
            }
        }

        private RetrieResult<TOut> PerformRequest() {
            waitTimeCalculator.SetRetrieExecution();
            // Marks a new attempt before calling the action so estimates measure from its start.
            return action(request);
        }

        private bool TryCancel(CancellationToken token) {
            if(token.IsCancellationRequested == false)
                return false;
            firstExecutedCompletionSource.SetCanceled();
            return true;
        }
    }
}
