/*
 * Turns an exception into a log text: the two queue-busy exceptions get their own prefixes, and
 * every other exception goes to the base client's connection error formatter.
 */
using System;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using TinyClient;

namespace Agents.Pos.ApiV2.ApiClient.Exceptions
{
    public static class ExceptionHelper
    {
        public static string GetErrorString(this Exception e)
        {
            // A plain QueueBusyException matches neither check and falls through to the base
            // formatter.
            if (e is QueueBusyTimeoutException)
            {
                return "TimeoutStopwatch because of queue is busy: " + e.Message;
            }

            if (e is QueueTooBusyToPerformRequestException)
            {
                return "Queue is too busy: " + e.Message;
            }

            return ApiClientBase.ExceptionHelper.GetConnectionErrorString(e);
        }
    }
}
