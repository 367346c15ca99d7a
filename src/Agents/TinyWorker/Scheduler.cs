/*
 * Holds one JobScheduler per configured job and starts or disposes them together; jobs added after
 * Start begin running at once, while jobs added earlier wait for Start.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agents.TinyWorker
{
    public class Scheduler : IDisposable
    {
        readonly List<JobScheduler> Jobs;

        public Scheduler(params JobSettings[] jobSettings)
        {
            Jobs = new List<JobScheduler>(jobSettings.Length);
            Jobs.AddRange(jobSettings.Select(j => new JobScheduler(j)));
        }

        public Scheduler Add(JobSettings jobSettings)
        {
            var jobScheduler = new JobScheduler(jobSettings);
            Jobs.Add(jobScheduler);
            if (IsStarted)
            {
                jobScheduler.Start();
            }
            // Returns itself so Add calls can be chained.
            return this;
        }

        public bool IsStarted { get; private set; }

        public void Start()
        {
            // A second Start call does nothing, so no job is started twice.
            if (IsStarted)
            {
                return;
            }

            IsStarted = true;
            foreach (var job in Jobs)
            {
                job.Start();
            }
        }

        public void Dispose()
        {
            foreach (var job in Jobs)
            {
                job.Dispose();
            }
        }
    }
}
