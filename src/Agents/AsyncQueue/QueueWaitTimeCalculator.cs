/*
 * Estimates how long the operations queue stays busy, using the operations it has been told about
 * and the phase of the one at the head. The setters must follow the order OperationsQueue uses. A
 * transition table allows not executing to go to executing, executing to go to the between-call
 * delay or back to not executing, and the delay to go back to not executing. CalcMinQueueBusyTime
 * works on a snapshot of the queue plus the current state and delay interval.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using Agents.AsyncQueue.Interfaces;
using Agents.AsyncQueue.ValueTypes;

namespace Agents.AsyncQueue {
    public class QueueWaitTimeCalculator {
        private readonly ConcurrentQueue<IOperation> operations = new ConcurrentQueue<IOperation>();

        public QueueWaitTimeCalculator() {}

        public DateTime CurrentTime {
            get { return fixedCurrentTime ?? DateTime.Now; }
            set { fixedCurrentTime = value; }
        }

        public void SetEnqueued(IOperation operation) { operations.Enqueue(operation); }

        public void SetInteroperationDelayStarted(TimeSpan delayBetweenSuccessfullCalls) {
            // The interval starts at the current time so the remaining pause can be measured
            // later.
            currentOperationDelayInterval = TimeInterval.Create(CurrentTime, delayBetweenSuccessfullCalls);
            ValidateAndSet(ExecutionState.BetweenCallDelay);
        }

        public void SetExecutingStarted(IOperation operation) { ValidateAndSet(ExecutionState.Executing); }

        public void SetHandlingDone(IOperation operation) {
            currentOperationDelayInterval = null;
            IOperation unqueuedOperation;
            operations.TryDequeue(out unqueuedOperation);
            // The dequeued head must be the operation just handled, matching the order in which
            // operations were enqueued.
            if(ReferenceEquals(unqueuedOperation, operation) == false)
                throw new InvalidOperationException("SetHandlingDone was called with unqueuedOperation");
            ValidateAndSet(ExecutionState.NotExecuting);
        }

        /// <summary>
        /// Example with operations A, B and C while not executing: A adds its own estimate plus
        /// GetFor(2), B adds its estimate plus GetFor(1), and C adds its estimate plus GetFor(0).
        /// Each count is how many operations follow that one.
        /// </summary>
        public TimeSpan CalcMinQueueBusyTime(DelayCalculator operationDelayCalculator) {
            TimeSpan result = TimeSpan.Zero;
            List<IOperation> operations = this.operations.ToList();
            int length = operations.Count;
            var lastOperation = operations.LastOrDefault();
            var tmpState = state;
            var tmpCurrentOperationDelayInterval = currentOperationDelayInterval;

            if(lastOperation == null)
                return TimeSpan.Zero;
            foreach(var operation in operations) {
                // The loop stops at the first reference equal to the tail, so if the same object
                // was enqueued earlier, it stops at that earlier position.
                if(ReferenceEquals(lastOperation, operation))
                    break;

                length--;
                result += (operation != null)
                    ? operation.ExpectedToDone()
                    : TimeSpan.Zero;
                result += operationDelayCalculator.GetFor(length);
            }

            if(tmpState == ExecutionState.NotExecuting) {
                result += (lastOperation != null)
                    ? lastOperation.ExpectedToDone()
                    : TimeSpan.Zero;
                result += operationDelayCalculator.GetFor(0);
            } else if(tmpState == ExecutionState.Executing) {
                result += (lastOperation != null)
                    ? lastOperation.ExpectedToDone()
                    : TimeSpan.Zero;
                result += operationDelayCalculator.GetFor(0);
            } else if(tmpState == ExecutionState.BetweenCallDelay) {
                if(tmpCurrentOperationDelayInterval != null)
                    result += tmpCurrentOperationDelayInterval.CalcExpectToWaitSince(CurrentTime);
                if(operations.Count > 1) {
                    result += (lastOperation != null)
                        ? lastOperation.ExpectedToDone()
                        : TimeSpan.Zero;
                    result += operationDelayCalculator.GetFor(0);
                }
            }

            return result;
        }

        private void ValidateAndSet(ExecutionState newState) {
            // Repeating the current state is accepted as a no-op before the table is consulted.
            if(state == newState)
                return;
            if(AllowedStateChanges[state].Contains(newState) == false)
                throw new InvalidOperationException(string.Format("Cannot switch state from {0} to {1}", state, newState));
            state = newState;
        }


        private static readonly Dictionary<ExecutionState, ExecutionState[]> AllowedStateChanges =
            new Dictionary<ExecutionState, ExecutionState[]> {
                {ExecutionState.NotExecuting, new[] {ExecutionState.Executing}},
                {ExecutionState.Executing, new[] {ExecutionState.BetweenCallDelay, ExecutionState.NotExecuting}},
                {ExecutionState.BetweenCallDelay, new[] {ExecutionState.NotExecuting}}
            };

        private DateTime? fixedCurrentTime;
        private ExecutionState state;
        private TimeInterval currentOperationDelayInterval;

        private enum ExecutionState {
            NotExecuting,
            Executing,
            BetweenCallDelay
        }
    }
}
