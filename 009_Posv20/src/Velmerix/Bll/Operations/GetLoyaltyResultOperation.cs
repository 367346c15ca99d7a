using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core.Operations;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetLoyaltyResultOperation: OperationBase<Guid, LoyaltyResult>
    {
        public GetLoyaltyResultOperation(BatchSender sender) : base(sender)
        {
        }

        public override LoyaltyResult DoRemote(Guid orderId)
        {
            return Sender.Execute(new GetLoyaltyResultSubRequest(orderId)).GetAnswer();
        }

        public override LoyaltyResult DoLocal(Guid orderId)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
