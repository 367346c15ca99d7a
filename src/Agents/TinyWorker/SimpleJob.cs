/*
 * Adapts a plain action to a job that reports nothing, so a successful run produces no log entry;
 * exceptions from the action propagate to the scheduler.
 */
using System;

namespace Agents.TinyWorker
{
    public class SimpleJob : IJob
    {
        private readonly Action action;

        public SimpleJob(Action action)
        {
            if (action == null)
            {
                throw new ArgumentNullException("action");
            }
            this.action = action;
        }

        public JobResult Do()
        {
            action();
            return JobResult.Nothing;
        }
    }
}
