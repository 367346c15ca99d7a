/*
 * Converts events reported by a foreign POS into metric events and hands each one to the metric
 * sender, dropping any event whose type is denied. The online and offline paths run the same
 * filter and conversion and differ only in the execution mode stamped on each metric. Both paths
 * return null. The class implements the operation interface directly, without the batch-sender
 * base, so it needs no sender.
 */
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts;
using System;
using System.Linq;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class SaveForeignEventsOperation : IPosOperation<ForeignPosEvent[], object>
    {
        public bool IsAllowDoLocal { get; private set; } = true;
        private readonly MetricSender metricSender;
        /// <summary>
        /// Denied types are stored in lower case and compared with the lower-cased event type, so
        /// "NOTIFICATIONS" and "Notifications" are both dropped.
        /// </summary>
        private static string[] deniedMetrics = new[] { "Notifications".ToLower() };

        public SaveForeignEventsOperation(MetricSender metricSender)
        {
            this.metricSender = metricSender;
        }

        public Guid? GlobalRequestId { get; set; }

        public string Name
        {
            get { return OperationsHelper.GetName(this); }
        }

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            IsAllowDoLocal = isAllowDoLocal;
        }

        public object DoRemote(ForeignPosEvent[] events)
        {
            return Send(events, isOnline: true);
        }

        public object DoLocal(ForeignPosEvent[] events)
        {
            return Send(events, isOnline: false);
        }

        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
        }

        public void Finally(Exception e = null)
        {
        }

        private object Send(ForeignPosEvent[] request, bool isOnline)
        {
            // The filter is lazy, so each event is checked only as the loop reaches it.
            var toSend = request
                .Where(r => !deniedMetrics.Contains(r.EventType.ToLower()));

            foreach (var e in toSend)
            {
                metricSender.Send(Convert(e, isOnline));
            }

            return null;
        }

        private MetricEvent Convert(ForeignPosEvent e, bool isOnline)
        {
            // A missing Duration becomes 0 ms. Origin joins this operation's Name and the event
            // scope with a dot, and App puts "Velmerix." before the event source. IsError maps to
            // the Error level, and anything else maps to Normal.
            return new MetricEvent(e.GetSerializedTimestamp())
            {
                Type = e.EventType,
                DurationMs = (int)(e.Duration ?? 0),
                MetricLevel = e.IsError ? MetricLevel.Error : MetricLevel.Normal,
                Origin = $"{ Name }.{ e.EventScope }",
                AdditionalInfo = e.Message,
                ErrorType = e.ErrorType,
                Mode = isOnline ? ExecutionMode.Online : ExecutionMode.Offline,
                HttpStatusCode = e.HttpStatusCode,
                StackOrNull = e.StackInfo,
                AppOrNull = $"Velmerix.{ e.EventSource }",
                AppVersionOrNull = e.AppVersion,
                OsVersionOrNull = e.OsVersion,
                CashVersion = e.CashVersion,
                OsTypeOrNull = e.OsType,
            };
        }
    }
}
