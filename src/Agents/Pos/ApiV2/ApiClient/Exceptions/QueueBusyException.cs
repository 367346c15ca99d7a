/*
 * Base exception for a queue that is too busy to serve a request in time.
 */
using System;

namespace Agents.Pos.ApiV2.ApiClient.Exceptions
{
    public class QueueBusyException : Exception
    {
        public QueueBusyException(string message) : base(message)
        {
        }

        public QueueBusyException()
        {
        }
    }
}
