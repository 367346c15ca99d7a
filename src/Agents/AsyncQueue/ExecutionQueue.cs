/*
 * Runs queued items one at a time on a single background thread with a caller-supplied handler.
 * Enqueue adds to a concurrent queue and signals an auto-reset event. The worker wakes, drains the
 * queue until it is empty, then sets a manual-reset event that WaitForEmptyQueue observes. Handler
 * exceptions go to OnThreadException and do not stop the loop. Start must be called before items
 * are handled, and Dispose drops anything still queued.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace Agents.AsyncQueue {
    /// <summary>
    /// 1. execute events one by one
    /// 2. if queue is empty - stop
    /// 3. handle exceptions
    /// 4. throw away all unhandled items if queue has been disposed
    /// </summary>
    /// <typeparam name="TArg">Type of item in queue</typeparam>
    public class ExecutionQueue<TArg> : IDisposable {
        private readonly Action<TArg> handler;
        private bool isDisposed;
        private Thread thread;
        private int startedCount;
        private readonly AutoResetEvent onNewEvent;
        private readonly ConcurrentQueue<TArg> requestQueue;
        private readonly ManualResetEvent queueIsEmpytEvent;

        public ExecutionQueue(Action<TArg> handler) {
            this.handler = handler;
            // Created signaled, so the worker's first wait returns at once and drains anything
            // enqueued before Start.
            onNewEvent = new AutoResetEvent(true);
            requestQueue = new ConcurrentQueue<TArg>();
            queueIsEmpytEvent = new ManualResetEvent(true);
        }

        public bool IsStarted {
            get { return startedCount > 0; }
        }

        public int Count {
            get { return requestQueue.Count; }
        }

        public event Action<object, Exception> OnThreadException;

        public TArg PeekOrDefault() {
            TArg arg;
            if(requestQueue.TryPeek(out arg))
                return arg;
            return default(TArg);
        }

        public TArg LastOrDefault() {
            return System.Linq.Enumerable.LastOrDefault(requestQueue);
        }

        public bool WaitForEmptyQueue(int timeInMsec) {
            return queueIsEmpytEvent.WaitOne(timeInMsec);
        }

        public void Enqueue(TArg handlingItem) {
            if(isDisposed)
                throw new ObjectDisposedException("ExecutionQueue");
            
            // Enqueue and Reset share a lock with the worker's empty check and Set, so the empty
            // event cannot stay set while an item is waiting.
            lock(requestQueue) {
                requestQueue.Enqueue(handlingItem);
                queueIsEmpytEvent.Reset();
            }
            onNewEvent.Set();
        }

        public void Start() {
            // The count is incremented even when this throws, so IsStarted stays true and every
            // later Start fails.
            if(Interlocked.Increment(ref startedCount) > 1)
                throw new InvalidOperationException("Queue is already started");
            
            thread = new Thread(ThreadProcedure) {IsBackground = true};
            thread.Start();
        }

        public void Dispose() {
            isDisposed = true;
            onNewEvent.Set();
            // Items drained here are discarded without calling the handler.
            while(!requestQueue.IsEmpty) {
                TArg argummemt;
                requestQueue.TryDequeue(out argummemt);
            }
            
            queueIsEmpytEvent.Set();
            onNewEvent.Dispose();
        }

        private void ThreadProcedure() {
            while (!isDisposed) {
                try {
                    // Dispose disposes this event, which makes the wait throw and ends the thread.
                    onNewEvent.WaitOne();
                } catch (ObjectDisposedException) {
                    break;
                }
                while(!isDisposed) {
                    lock(requestQueue) {
                        if (requestQueue.IsEmpty) {
                            queueIsEmpytEvent.Set();
                            break;
                        }
                    }

                    TArg handlingItem;
                    if (requestQueue.TryDequeue(out handlingItem))
                        try {
                            handler(handlingItem);
                        } catch (Exception e) {
                            RaiseThreadExceptionEvent(e);
                        }
                }
            }
        }

        /// <summary>
        /// Exceptions thrown by subscribers are swallowed so the worker loop keeps running.
        /// </summary>
        private void RaiseThreadExceptionEvent(Exception e) {
            try {
                if(OnThreadException != null)
                    OnThreadException(this, e);
            }
            catch (Exception) {
            }
        }
    }

}
