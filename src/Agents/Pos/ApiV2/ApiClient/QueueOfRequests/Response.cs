/*
 * Result of a sent batch: the string results the client returned.
 */
using System;

namespace Agents.Pos.ApiV2.ApiClient.QueueOfRequests
{
    public sealed class Response
    {
        public String[] Results { get; set; }
    }
}
