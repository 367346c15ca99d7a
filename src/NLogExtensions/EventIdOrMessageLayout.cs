/*
 * Renders either the "EventId: value" text or, when the event lacks that property, the formatted
 * message, never both and with no trailing newline, under the layout name eventId-or-message.
 */
using System.Text;
using NLog.LayoutRenderers;

namespace NLogExtensions
{
    [LayoutRenderer("eventId-or-message")]
    public class EventIdOrMessageLayout : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, NLog.LogEventInfo logEvent)
        {
            if (logEvent.HasProperties && logEvent.Properties.ContainsKey(LogExtensions.EventIdKeyName))
            {
                var stringStart = $"{LogExtensions.EventIdKeyName}: {logEvent.Properties[LogExtensions.EventIdKeyName]}";
                builder.Append(stringStart);
            }
            else
            {
                // Reached when the event has no properties or lacks the EventId key.
                builder.Append(logEvent.FormattedMessage);
            }
        }
    }
}
