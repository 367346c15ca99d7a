/*
 * Fetches an order's wallet payments and its loyalty result together in one batch, so both answers
 * come back from a single Sender.Execute. The local path runs the same remote batch.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Pos.Api.v2.Contracts;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public class GetPaymentsOperation: OperationBase<Guid, (WalletPayment[] payments, LoyaltyResult loyalty)>
    {
        public GetPaymentsOperation(BatchSender sender) : base(sender)
        {
        }

        public override (WalletPayment[] payments, LoyaltyResult loyalty) DoRemote(Guid orderId)
        {
            var b = new Batch();
            // The typed null lets Add infer which answer type to produce. Answers are read only
            // after Execute(b) has run.
            var paymentsResult = b.Add(new GetPaymentsSubRequest(orderId), (WalletPayment[])null);
            var loyaltyResult =  b.Add(new GetLoyaltyResultSubRequest(orderId), (LoyaltyResult)null);
            Sender.Execute(b);
            return (paymentsResult.GetAnswer(), loyaltyResult.GetAnswer());
        }

        public override (WalletPayment[] payments, LoyaltyResult loyalty) DoLocal(Guid orderId)
        {
            return DoRemote(orderId);
        }
    }
}
