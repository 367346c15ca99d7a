/*
 * Queue-busy exception thrown without waiting, because the queue's expected busy time already
 * exceeds the allowed timeout.
 */
namespace Agents.Pos.ApiV2.ApiClient.Exceptions
{
    public class QueueTooBusyToPerformRequestException : QueueBusyException
    {
        public QueueTooBusyToPerformRequestException(string message) : base(message)
        {
        }

        public QueueTooBusyToPerformRequestException()
        {
        }
    }
}
