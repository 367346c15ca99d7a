/*
 * Fetches notifications since a given time from the server through the batch sender, returning the
 * subrequest's answer.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetFromNotificationsOperation : OperationBase<DateTime, NotificationsResult>
    {
        public GetFromNotificationsOperation(BatchSender sender) : base(sender)
        {
        }

        /// <summary>
        /// Local mode keeps no copy of these, so it also goes through the sender and returns
        /// exactly what the remote path would.
        /// </summary>
        public override NotificationsResult DoLocal(DateTime from)
        {
            return this.DoRemote(from);
        }

        public override NotificationsResult DoRemote(DateTime from)
        {
            return Sender.Execute(new GetNotificationsSubRequest(from)).GetAnswer();
        }
    }
}
