/*
 * Extends the request queue so that a named operation can push a batch of commands for one order.
 */
using System;
using System.Collections.Generic;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Core.Commands;


namespace Agents.Pos.Core
{
    public interface ICommandAndRequestQueue : IRequestQueue
    {
        void Push(string operation, Guid orderId, IEnumerable<IOrderCommand> commands);
    }
}
