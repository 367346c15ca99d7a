/*
 * Performs an order check-in synchronously through the sender. Cheque footers are built with the
 * injected builder, and the wait is bounded by the optional timeout. There is no offline path:
 * DoLocal throws ServiceUnavailableException.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class CheckinOperation : OperationBase<CheckinArgs, CheckinResult>
    {
        private readonly IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator(null);

        public CheckinOperation(IFooterBuilder footerBuilder, BatchSender sender, TimeSpan? syncTimeout)
        : base(sender)
        {
            this.footerBuilder = footerBuilder;
            this.syncTimeout = syncTimeout;
        }

        public override CheckinResult DoRemote(CheckinArgs request)
        {
            // Without auth data nothing is validated or sent, and the caller receives null instead
            // of a result.
            if (request.Auth == null)
            {
                return null;
            }

            // An order with no items passes validation here, unlike the precheque path, which
            // rejects it. A validation failure stops the send.
            validator.Validate(request.OrderAndLimits, allowEmptyOrder: true);
            return Sender.SendCheckin(request, footerBuilder, syncTimeout);
        }

        public override CheckinResult DoLocal(CheckinArgs request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
