/*
 * Follows the same check-in flow as the plain variant, but sends magic codes with the order
 * through a dedicated sender call. It validates the order, allowing it to be empty, and then waits
 * up to the optional timeout. Offline, it throws ServiceUnavailableException.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Pos.Api.v2.Contracts;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class CheckinWithMagicCodesOperation : OperationBase<CheckinWithMagicCodesArgs, CheckinResult>
    {
        private readonly IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator(null);

        public CheckinWithMagicCodesOperation(IFooterBuilder footerBuilder, BatchSender sender, TimeSpan? syncTimeout)
        : base(sender)
        {
            this.footerBuilder = footerBuilder;
            this.syncTimeout = syncTimeout;
        }

        public override CheckinResult DoRemote(CheckinWithMagicCodesArgs request)
        {
            // Unlike the plain check-in, this path has no null check on auth, so validation and
            // the send run on every call.
            validator.Validate(request.OrderAndLimits, allowEmptyOrder: true);
            return Sender.SendCheckinWithMagicCodes(request, footerBuilder, syncTimeout);
        }

        public override CheckinResult DoLocal(CheckinWithMagicCodesArgs request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
