/*
 * Immutable description of a job, its run interval and whether it runs once at start; instances
 * come only from the two factory methods.
 */
using System;
using System.Linq;

namespace Agents.TinyWorker
{
    public class JobSettings
    {
        public static JobSettings CreateSyncronized(params JobSettings[] syncronizedJobs)
        {
            // The combined job ticks at the shortest child interval, e.g. children at 5 s and 30 s
            // give a 5 s tick, while each child is still only run when its own interval has
            // passed. An empty array makes Min throw.
            return new JobSettings(new SyncronizedJobsDecorator(syncronizedJobs), syncronizedJobs.Min(s => s.Interval), handleAtStart: false);
        }

        public static JobSettings Create(IJob job, TimeSpan interval, bool handleAtStart = false)
        {
            return new JobSettings(job, interval, handleAtStart);
        }

        private JobSettings(IJob job, TimeSpan interval, bool handleAtStart)
        {
            Job = job;
            Interval = interval;
            HandleAtStart = handleAtStart;
        }

        public IJob Job { get; private set; }
        public TimeSpan Interval { get; private set; }
        public bool HandleAtStart { get; private set; }
    }
}
