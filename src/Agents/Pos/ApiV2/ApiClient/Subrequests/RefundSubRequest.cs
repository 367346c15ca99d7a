/*
 * Batch item for a refund built from a RefundArg; GetRequest passes its four fields on and ignores
 * the batch index.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Client;

namespace Agents.Pos.ApiV2.ApiClient.Subrequests
{
    public class RefundSubRequest : ISubRequest
    {
        private readonly RefundArg arg;

        public RefundSubRequest(RefundArg arg)
        {
            this.arg = arg;
            
        }

        public PosApiRequest GetRequest(int batchIndex)
        {
            return Requests.GetRefundRequest(arg.OrderId, arg.TransactionId, arg.Refunds, arg.CancelledItems);
        }
    }
}
