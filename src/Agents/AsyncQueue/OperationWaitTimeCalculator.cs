/*
 * Tracks the lifecycle of one retried operation and estimates how long it still needs. A static
 * table of allowed transitions guards every setter: not started may go to executing, executing and
 * sleeping before a retry alternate, and any state may go to done. The execution start time and
 * sleep interval captured by the setters feed CalcMinExpectedToDone, which reads the clock through
 * CurrentTime.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.AsyncQueue.ValueTypes;

namespace Agents.AsyncQueue {
    public class OperationWaitTimeCalculator {
        private static readonly Dictionary<OperationState, OperationState[]> avaliableStateChanges =
            new Dictionary<OperationState, OperationState[]> {
                {
                    OperationState.NotStarted, new[] {OperationState.RetrieExecuting, OperationState.Done}
                },
                {
                    OperationState.RetrieExecuting,
                    new[] {OperationState.SleepingBeforeRetrie, OperationState.Done}
                },
                {
                    OperationState.SleepingBeforeRetrie, new[] {OperationState.RetrieExecuting, OperationState.Done}
                },
                {
                    OperationState.Done, new[] {OperationState.Done}
                }
            };

        private DateTime? fixedCurrentTime;
        private OperationState state;
        private DateTime? lastExecutionTime;
        private TimeInterval delayBeforeRetrieInterval;

        public DateTime CurrentTime {
            // Once assigned, the pinned time is used from then on; the setter cannot return it to
            // the live clock.
            get { return fixedCurrentTime ?? DateTime.Now; }
            set { fixedCurrentTime = value; }
        }

        public void SetSleepBeforeExecutionRetries(TimeSpan failSleepTime) {
            delayBeforeRetrieInterval = TimeInterval.Create(CurrentTime, failSleepTime);
            ValidateAndSet(OperationState.SleepingBeforeRetrie);
        }

        public void SetRetrieExecution() {
            lastExecutionTime = CurrentTime;
            ValidateAndSet(OperationState.RetrieExecuting);
        }

        public void SetDone() { ValidateAndSet(OperationState.Done); }

        /// <summary>
        /// Example: a 500 ms sleep started at T, asked at T+200 ms with a 10 ms execution time,
        /// gives 300 + 10 = 310 ms. While executing, only the rest of the execution window counts,
        /// never below zero. Before the first start, the full execution time counts.
        /// </summary>
        public TimeSpan CalcMinExpectedToDone(TimeSpan operationExecutionTime) {
            if(state == OperationState.Done)
                return TimeSpan.Zero;
            if(state == OperationState.RetrieExecuting) {
                if(lastExecutionTime.HasValue == false)
                    throw new InvalidOperationException();
                return TimeInterval.Create(lastExecutionTime.Value, operationExecutionTime).CalcExpectToWaitSince(
                    CurrentTime);
            }
            if(state == OperationState.SleepingBeforeRetrie) {
                if(delayBeforeRetrieInterval == null)
                    throw new InvalidOperationException();
                return delayBeforeRetrieInterval.CalcExpectToWaitSince(CurrentTime) + operationExecutionTime;
            }
            return operationExecutionTime;
        }

        private void ValidateAndSet(OperationState newState) {
            // Done maps only to itself, so after SetDone any other setter throws.
            if(avaliableStateChanges[state].Contains(newState) == false) {
                throw new InvalidOperationException(string.Format("Invalid state changing from {0} to {1}", state, newState));
            }
            state = newState;
        }

        private enum OperationState {
            NotStarted = 0,
            SleepingBeforeRetrie = 2,
            RetrieExecuting = 3,
            Done = 4
        }
    }
}
