/*
 * Builds a batch request from an order's commands and sends it straight through the API client
 * with a twenty-second limit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.Core;
using Agents.Pos.Core.Commands;

namespace Agents.Pos.Offliner.ApiClient
{
    public class CommandSender
    {
        private readonly IPosApiClient client;
        
        public CommandSender(IPosApiClient client)
        {
            this.client = client;
        }
        
        public void Send(IEnumerable<IOrderCommand> commands, Guid orderId)
        {
            // An empty command list sends nothing, so an empty batch never reaches the client.
            if (!commands.Any()) return;

            var req = new PosApiBatchRequest(ApiV2RequestFactory.CreateBatch(orderId, commands)
                .Build().GetRequests());
            client.Send(req, TimeSpan.FromSeconds(20));
        }
    }
}
