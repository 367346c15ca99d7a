/*
 * Combines several jobs into one that, on each call, runs at most one child whose due time has
 * passed, choosing the first due one in list order and then moving it to the end so that other due
 * children get their turns on later calls.
 */
using System;
using System.Collections.Generic;

namespace Agents.TinyWorker
{
    public class SyncronizedJobsDecorator : IJob
    {
        private readonly List<JobExecutionInfo> executionQueue;

        public SyncronizedJobsDecorator(JobSettings[] jobSettings)
        {
            executionQueue = new List<JobExecutionInfo>(jobSettings.Length);
            executionQueue.AddRange(JobExecutionInfo.FromSettings(jobSettings));
        }

        public JobResult Do()
        {
            var plan = GetNextJobOrNull();
            if (plan == null)
            {
                return JobResult.Nothing;
            }
            var jobResult = plan.Do();
            // The name prefix makes the message non-empty even when the child reported nothing.
            var newJobResult = new JobResult(plan.JobName + ":" + jobResult.Message, jobResult.Level);
            // Skipped if the child throws, so the failing child stays in place and, still due, is
            // picked again on the next call.
            PutOnTheTopOfQueue(plan);
            return newJobResult;
        }

        private void PutOnTheTopOfQueue(JobExecutionInfo plan)
        {
            executionQueue.Remove(plan);
            executionQueue.Add(plan);
        }

        private JobExecutionInfo GetNextJobOrNull()
        {
            foreach (var execution in executionQueue)
            {
                if (execution.NextExecution < DateTime.Now)
                {
                    return execution;
                }
            }
            return null;
        }
    }
}
