/*
 * Fast order update: FastOperationBase picks remote or local, and this class builds a new
 * UpdateOrderOperation for each call. That operation gets the sender, the promocode pool, an
 * optional sync timeout and the footer builder chosen by the base.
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
    public class UpdateOrderFastOperation : FastOperationBase<OrderAndLimits, CheckinResult>
    {
        private readonly BatchSender sender;
        private readonly PromocodePool pool;
        /// <summary>
        /// The nullable timeout is passed to UpdateOrderOperation unchanged, unlike the
        /// non-nullable one in PrechequeFastOperation.
        /// </summary>
        private readonly TimeSpan? syncTimeout;

        public UpdateOrderFastOperation(BatchSender sender, PromocodePool pool, FooterBuilders footerBuilders, ICheckinRepository checkinRepository, TimeSpan? syncTimeout)
            : base(checkinRepository, footerBuilders)
        {
            this.sender = sender;
            this.pool = pool;
            this.syncTimeout = syncTimeout;
        }

        protected override IPosOperation<OrderAndLimits, CheckinResult> MakeClassicOperationWithFooter(IFooterBuilder footerBuilder)
        {
            return new UpdateOrderOperation(sender, pool, syncTimeout, footerBuilder);
        }
    }
}
