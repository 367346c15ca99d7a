/*
 * Performs a refund through a synchronous sender call that builds the footer with the injected
 * builder and waits up to the optional payment timeout. There is no offline refund, so DoLocal
 * logs at debug level and throws ServiceUnavailableException.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class RefundOperation : OperationBase<RefundArg, RefundResult>
    {
        private readonly IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncPaymentTimeout;

        public RefundOperation(IFooterBuilder footerBuilder, BatchSender sender, TimeSpan? syncPaymentTimeout) : base(sender)
        {
            this.footerBuilder = footerBuilder;
            this.syncPaymentTimeout = syncPaymentTimeout;
        }

        public override RefundResult DoRemote(RefundArg request)
        {
            return Sender.SendRefund(request, footerBuilder, syncPaymentTimeout);
        }

        public override RefundResult DoLocal(RefundArg request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
