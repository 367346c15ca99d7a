/*
 * Turns a group of order commands into one batch request tied to an order and hands it to a
 * request queue, logging the command chain; a separate check asks the queue whether everything
 * queued so far is done.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Core;
using Agents.Pos.Core.Commands;
using NLog;

namespace Agents.Pos.Offliner.ApiClient
{
    public class CommandQueueWriter
    {
        private readonly IRequestQueue queue;

        public CommandQueueWriter(IRequestQueue queue)
        {
            this.queue = queue;
        }

        public void Push(string operation, Guid orderId, IEnumerable<IOrderCommand> commands)
        {
            // Joins the command type names with "->", so commands of types A then B log as "A->B".
            var commandNames = string.Join("->", commands.Select(c => c.GetType().Name).ToArray());
            var batchRequest = new PosApiBatchRequest(ApiV2RequestFactory.CreateBatch(orderId, commands).Build().GetRequests());
            var request = new BatchRequestInQueue(operation, batchRequest, orderId);
            LogManager.GetCurrentClassLogger().Info($"{operation} pushes {commandNames}");
            queue.ExecuteQueuedNoWait(request);
        }

        public bool AreAllSent()
        {
            return queue.WaitUntilCurrentQueueIsDone(TimeSpan.Zero);
        }
    }
}
