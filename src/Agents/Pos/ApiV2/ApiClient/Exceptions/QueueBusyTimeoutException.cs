/*
 * Queue-busy exception for a wait that ran out of time or a zero call timeout.
 */
namespace Agents.Pos.ApiV2.ApiClient.Exceptions
{
    public class QueueBusyTimeoutException : QueueBusyException
    {
        public QueueBusyTimeoutException(string message) : base(message)
        {
        }

        public QueueBusyTimeoutException()
        {
        }
    }
}
