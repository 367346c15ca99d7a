/*
 * Attaches an EventId property to a logger, which the two layout renderers then print; the
 * extension returns a logger carrying that property.
 */
using System;
using NLog;

namespace NLogExtensions
{
    public static class LogExtensions
    {
        public static readonly string EventIdKeyName = "EventId";

        public static NLog.Logger WithEventId(this NLog.Logger logger)
        {
            // A new Guid is made on each call, so each returned logger gets a distinct id.
            return logger.WithProperty(EventIdKeyName, Guid.NewGuid());
        }

        public static NLog.Logger WithEventId(this NLog.Logger logger, Guid eventId)
        {
            return logger.WithProperty(EventIdKeyName, eventId);
        }
    }
}
