/*
 * Wraps an IRequestQueue, forwarding the waiting and execution calls unchanged, and adds Push,
 * which turns order commands into a queued batch. Push logs the command names and their serialized
 * form, then builds the batch through ApiV2RequestFactory. It wraps the batch with the operation
 * name and order id and enqueues it without waiting for a response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Core.Commands;
using Agents.Pos.Common;
using NLog;

namespace Agents.Pos.Core
{
	public class CommandAndRequestQueue : ICommandAndRequestQueue, IRequestQueue
	{
		readonly IRequestQueue requestQueue;

		public CommandAndRequestQueue(IRequestQueue requestQueue)
		{
			this.requestQueue = requestQueue;
		}

		public bool WaitUntilCurrentQueueIsDone(TimeSpan timeout)
		{
			return requestQueue.WaitUntilCurrentQueueIsDone(timeout);
		}

		public void WaitUntilCurrentQueueIsDoneOrThrow(TimeSpan? timeout = null)
		{
			requestQueue.WaitUntilCurrentQueueIsDoneOrThrow(timeout);
		}

		public Response ExecuteQueued(BatchRequestInQueue batch)
		{
			return requestQueue.ExecuteQueued(batch);
		}

		public void ExecuteQueuedNoWait(BatchRequestInQueue request)
		{
			requestQueue.ExecuteQueuedNoWait(request);
		}

		public void Push(string operation, Guid orderId, IEnumerable<IOrderCommand> commands)
		{
			// commands is enumerated three times here and once more in CreateBatch, so a lazy
			// sequence runs again each time. An unsupported command throws only after the log line
			// is written, and then nothing is enqueued.
			var commandNamesInQueue = string.Join("-> ", commands.Select(c => c.GetType().Name).ToArray());
			var commandsAsJson = string.Join("\r\n", commands.Select(c => "-> " + c.GetType().Name + JsonHelper.SerializeForHuman(c)).ToArray());
			LogManager.GetCurrentClassLogger().Info($"{operation} pushes {commandNamesInQueue} :\r\n{commandsAsJson}");
			var batch = new PosApiBatchRequest(ApiV2RequestFactory.CreateBatch(orderId, commands).Build().GetRequests());
			var batchRequestInQueue = new BatchRequestInQueue(operation, batch, orderId);
			requestQueue.ExecuteQueuedNoWait(batchRequestInQueue);
		}
	}
}
