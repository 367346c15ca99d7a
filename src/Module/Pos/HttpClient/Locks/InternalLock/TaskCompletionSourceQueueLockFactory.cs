/*
 * Serializes in-process access to named resources by keeping a FIFO queue of pending locks for
 * each resource string. AcquireLockAsync creates a lock and queues it, then returns a task that
 * yields the lock once it heads its queue; disposing it releases it and enters the next waiter. An
 * AsyncLocal value tracks the resource held by the current async flow, rejects nested acquisitions
 * and checks the flow that releases.
 */
using System;
using System.Collections.Concurrent;
using System.Threading;
using System.Threading.Tasks;
using Module.Pos.Locks.InternalLocks;
using NLog;

namespace Module.Pos.HttpClient.Locks.InternalLock
{
    public class TaskCompletionSourceQueueLockFactory : IInternalLockFactory
    {
        /// <summary>
        /// Queue entry for one acquisition; its task completes with true when it becomes head of
        /// its resource's queue, or faults if the queues are emptied with an error.
        /// </summary>
        private class Lock : IDisposable
        {
            public bool IsReleased { get; private set; }
            public readonly Guid Id = Guid.NewGuid();
            public readonly TaskCompletionSourceQueueLockFactory Factory;
            public readonly string Resource;
            private readonly TaskCompletionSource<bool> Tcs;

            public Lock(string resource, TaskCompletionSourceQueueLockFactory factory)
            {
                if (string.IsNullOrWhiteSpace(resource))
                {
                    throw new ArgumentException(resource);
                }
                Resource = resource;
                Factory = factory;
                // Continuations run asynchronously, so completing the task under the queue lock
                // does not run the waiter's code while that lock is held.
                Tcs = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            public void SetReleased()
            {
                IsReleased = true;
            }

            public void SetFaulted(Exception e)
            {
                Tcs.TrySetException(e);
                // Marked released so that a later Dispose only logs a warning.
                IsReleased = true;
            }

            public Task<bool> GetTask()
            {
                return Tcs.Task;
            }

            public void SetEntered()
            {
                // SetResult throws if the task is already complete, so an entry can be entered
                // only once.
                Tcs.SetResult(true);
            }

            public void Dispose()
            {
                // ReleaseLock removes this entry and enters the next one queued.
                Factory.ReleaseLock(this);
            }
        }

        private class LockException : Exception
        {
            public LockException(string message) : base(message)
            {
            }

            public LockException(Lock namedLock, string message) : base($"Internal lock {namedLock.Resource}:{namedLock.Id} with factory id = {namedLock.Factory.id} exception. {message}")
            {
            }
        }


        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Resource held or awaited by the current async flow, or null; set when queued and cleared
        /// on a successful release.
        /// </summary>
        private readonly AsyncLocal<string> flowValue = new AsyncLocal<string>();

        private readonly Guid id = Guid.NewGuid();

        private readonly ConcurrentDictionary<string, ConcurrentQueue<Lock>> lockQueuesDictionary = new ConcurrentDictionary<string, ConcurrentQueue<Lock>>();

        private void QueueLock(Lock namedLock)
        {
            // The queue object itself is the monitor guarding enqueue, head checks and dequeue for
            // one resource.
            var lockQueue = lockQueuesDictionary.GetOrAdd(namedLock.Resource, new ConcurrentQueue<Lock>());
            lock (lockQueue)
            {
                // A flow already holding or waiting on any resource cannot queue another, even the
                // same one.
                if (flowValue.Value != null)
                {
                    throw new LockException(namedLock, "Nested locks are not supported");
                }
                lockQueue.Enqueue(namedLock);
                flowValue.Value = namedLock.Resource;
                // A count of 1 means no other holder: the first acquirer of "x" enters at once,
                // while a second flow on "x" sees a count of 2 and waits for the first to release.
                if (lockQueue.Count == 1)
                {
                    namedLock.SetEntered();
                }
            }
        }

        private void ReleaseLock(Lock namedLock)
        {
            // Entries faulted by ReleaseAllWithException are marked released too, so disposing
            // them only warns.
            if (namedLock.IsReleased)
            {
                logger.Warn("Attempt to release released lock");
                return;
            }
            if (!lockQueuesDictionary.TryGetValue(namedLock.Resource, out var lockQueue))
            {
                throw new LockException(namedLock, "There are no locks for specified resource");
            }
            lock (lockQueue)
            {
                // Releasing an entry other than the head, or from a flow not holding this
                // resource, faults and empties every queue for every resource.
                if (!lockQueue.TryPeek(out var peekedLock) || peekedLock != namedLock)
                {
                    ReleaseAllWithException(new LockException(namedLock, "The lock is not available to release because it is not first in lock queue"));
                    return;
                }
                if (flowValue.Value != namedLock.Resource)
                {
                    ReleaseAllWithException(new LockException(namedLock, "The lock is not available to release in current async flow"));
                    return;
                }
                lockQueue.TryDequeue(out var dequeuedLock);
                peekedLock.SetReleased();
                flowValue.Value = null;

                // Completing the new head's task lets its waiter proceed.
                if (lockQueue.TryPeek(out var peekedLock2))
                {
                    peekedLock2.SetEntered();
                }
            }
        }

        private void ReleaseAllWithException(Exception e)
        {
            lock (lockQueuesDictionary)
            {
                foreach (var lockQueue in lockQueuesDictionary.Values)
                {
                    while (lockQueue.TryDequeue(out var dequeuedLock))
                    {
                        dequeuedLock.SetFaulted(e);
                    }
                }
            }
        }

        private Lock CreateLock(string resource)
        {
            if (string.IsNullOrWhiteSpace(resource))
            {
                throw new ArgumentException(resource);
            }
            return new Lock(resource, this);
        }

        public Task<IDisposable> AcquireLockAsync(string resource)
        {
            var lockToAcquire = CreateLock(resource);
            QueueLock(lockToAcquire);
            // GetResult rethrows a stored fault, so the returned task faults instead of yielding
            // the lock.
            return lockToAcquire.GetTask().ContinueWith(t =>
            {
                t.GetAwaiter().GetResult();
                return (IDisposable)lockToAcquire;
            });
        }
    }
}
