/*
 * Holds metric events in a thread-safe FIFO with an upper size bound. Producers call Enqueue, and
 * readers can inspect the head with Peek or remove a batch with Dequeue.
 */
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

namespace Agents.Pos.Core.Metrics
{
    public class MetricsQueue
    {
        private readonly int maxQueueSize;
        private ConcurrentQueue<MetricEvent> queue = new ConcurrentQueue<MetricEvent>();

        public MetricsQueue(int maxQueueSize = 200)
        {
            this.maxQueueSize = maxQueueSize;
        }

        public int Count => queue.Count;

        /// <summary>
        /// Returns up to count events from the head without removing them.
        /// </summary>
        public MetricEvent[] Peek(int count)
        {
            return queue.Take(count).ToArray();
        }

        /// <summary>
        /// Removes at most count events and stops early once the queue is empty, so the array can
        /// be shorter than requested, or empty.
        /// </summary>
        public MetricEvent[] Dequeue(int count)
        {
            var events = new List<MetricEvent>();
            for (var i = 0; i < count; i++)
            {
                MetricEvent eventInfo;
                if (!queue.TryDequeue(out eventInfo))
                    break;
                
                events.Add(eventInfo);
            }

            return events.ToArray();
        }

        /// <summary>
        /// After adding, the oldest events are dropped until the size limit holds. With the default
        /// limit of 200, adding a 201st event discards the oldest one.
        /// </summary>
        public void Enqueue(MetricEvent @event)
        {
            queue.Enqueue(@event);
            MetricEvent eventInfo;
            while (queue.Count > maxQueueSize && queue.TryDequeue(out eventInfo))
            {
            }
        }
    }
}
