/*
 * Renders a log event as an optional "EventId: value" line followed by the formatted message, each
 * ending in a newline, under the layout name eventId-and-message.
 */
using System.Linq;
using System.Text;
using NLog.LayoutRenderers;

namespace NLogExtensions
{    
    [LayoutRenderer("eventId-and-message")]
    public class EventIdAndMessageLayout : LayoutRenderer
    {
        protected override void Append(StringBuilder builder, NLog.LogEventInfo logEvent)
        {
            // HasProperties is checked first, so the Properties collection is read only when the
            // event has any; an event without the EventId key renders just the message line.
            if (logEvent.HasProperties && logEvent.Properties.ContainsKey(LogExtensions.EventIdKeyName))
            {
                var stringStart = $"{LogExtensions.EventIdKeyName}: {logEvent.Properties[LogExtensions.EventIdKeyName]}\n";
                builder.Append(stringStart);
            }

            builder.Append(logEvent.FormattedMessage);
            builder.Append("\n");
        }
    }
}
