/*
 * Tracks how much of an optional timeout remains, so several steps can share one deadline. With no
 * timeout, every remaining-time query returns null and never throws.
 */
using System;
using System.Diagnostics;
using TinyClient;


namespace Agents.Pos.ApiClientBase
{
    public class TimeoutStopwatch
    {
        private readonly TimeSpan? timeout;
        private readonly Stopwatch sw;

        /// <summary>
        /// The constructor leaves the stopwatch stopped; this factory starts it.
        /// </summary>
        public static TimeoutStopwatch Start(TimeSpan? timeSpan)
        {
            var result = new TimeoutStopwatch(timeSpan);
            result.Start();
            return result;
        }

        public TimeoutStopwatch(TimeSpan? timeout)
        {
            this.timeout = timeout;

            HasTimeout = timeout.HasValue;

            sw = new Stopwatch();
        }

        public bool HasTimeout { get; }

        public TimeSpan? Remains
        {
            get
            {
                if (!HasTimeout) return null;
                // Goes negative once overrun: a 5 s timeout after 6 s gives −1 s.
                return timeout - sw.Elapsed;

            }
        }

        public TimeSpan? GetRemainsOrThrowIfElasped()
        {
            var remains = Remains;
            // A null Remains compares as false, so no timeout never throws; exactly zero also
            // passes.
            if (remains < TimeSpan.Zero)
            {
                throw new TinyTimeoutException($"Timeout of {timeout} was exceed. Actual timeout: {sw.Elapsed}.");
            }
            return remains;
        }


        public void Start()
        {
            sw.Start();
        }

        public void Stop()
        {
            sw.Stop();
        }
    }
}
