/*
 * Tracks when a wrapped job last ran and when it is next due, so a shared caller can pick due jobs
 * by time; running the job through Do advances that timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agents.TinyWorker
{
    internal class JobExecutionInfo
    {
        public static IEnumerable<JobExecutionInfo> FromSettings(IEnumerable<JobSettings> settings)
        {
            // Backdating by one interval makes NextExecution equal the creation time, so every job
            // is due on the first check.
            return settings.Select(jobSetting => new JobExecutionInfo(jobSetting.Job, jobSetting.Interval) { LastExecution = DateTime.Now - jobSetting.Interval });
        }

        public JobExecutionInfo(IJob job, TimeSpan interval)
        {
            Job = job;
            Interval = interval;
        }

        public DateTime LastExecution { get; set; }
        public string JobName
        {
            get { return Job.GetType().Name; }
        }

        private IJob Job { get; set; }

        public TimeSpan Interval { get; private set; }

        public DateTime NextExecution
        {
            get { return LastExecution + Interval; }
        }

        public JobResult Do()
        {
            var result = Job.Do();
            // Set only after the job returns, so a throwing job keeps its old due time and stays
            // due.
            LastExecution = DateTime.Now;
            return result;
        }
    }
}
