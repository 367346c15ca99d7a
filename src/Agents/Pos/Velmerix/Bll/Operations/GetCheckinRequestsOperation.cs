/*
 * Fetches pending check-in requests for a given POS mode. The remote path sends one subrequest
 * through the batch sender and returns its answer. The local path has no data of its own and hands
 * off to ThrowServiceUnavaliable.
 */
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Operations;
using Pos.Api.v2.Contracts;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetCheckinRequestsOperation : OperationBase<PosMode, CheckinRequestsResult>
    {
        public GetCheckinRequestsOperation(BatchSender sender) : base(sender)
        {
        }

        public override CheckinRequestsResult DoRemote(PosMode posMode)
        {
            return Sender.Execute(new GetCheckinRequestsSubRequest(posMode)).GetAnswer();
        }

        public override CheckinRequestsResult DoLocal(PosMode posMode)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
