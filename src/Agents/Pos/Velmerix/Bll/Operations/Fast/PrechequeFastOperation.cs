/*
 * Fast precheque: FastOperationBase picks remote or local, and this class builds a new
 * PrechequeOperation on each call. That operation gets the sender, the promocode pool, the given
 * footer builder and a fixed, non-nullable sync timeout.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Operations.Slow;

namespace Agents.Pos.Velmerix.Bll.Operations.Fast
{
    public class PrechequeFastOperation : FastOperationBase<OrderAndLimits, CheckinResult>
    {
        private readonly BatchSender sender;
        private readonly PromocodePool pool;
        private readonly TimeSpan syncTimeout;

        public PrechequeFastOperation(BatchSender sender, PromocodePool pool, FooterBuilders footers, ICheckinRepository checkinRepository, TimeSpan syncTimeout)
            : base(checkinRepository, footers)
        {
            this.sender = sender;
            this.pool = pool;
            this.syncTimeout = syncTimeout;
        }

        protected override IPosOperation<OrderAndLimits, CheckinResult> MakeClassicOperationWithFooter(IFooterBuilder footerBuilder)
        {
            // The footer builder comes before the timeout here, unlike the argument order of
            // UpdateOrderOperation.
            return new PrechequeOperation(sender, pool, footerBuilder, syncTimeout);
        }
    }
}
