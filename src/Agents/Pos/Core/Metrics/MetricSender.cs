/*
 * Logs each metric event as human-readable JSON and then adds it to the shared bounded
 * MetricsQueue, which may drop older events once it is full.
 */
using Agents.Pos.Common;
using NLog;

namespace Agents.Pos.Core.Metrics
{
    public class MetricSender
    {
        private readonly MetricsQueue queue;

        public MetricSender(MetricsQueue queue)
        {
            this.queue = queue;
        }

        public void Send(MetricEvent @event)
        {
            LogManager.GetCurrentClassLogger().Info("Enqueue metric: " + JsonHelper.SerializeForHuman(@event));
            queue.Enqueue(@event);
        }
    }
}
