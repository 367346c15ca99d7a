/*
 * Fast order close. The choice between remote and local comes from FastOperationBase; this class
 * builds the classic CloseOrderOperation from the sender, the promocode pool and the footer
 * builder it is given.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Operations.Slow;

namespace Agents.Pos.Velmerix.Bll.Operations.Fast
{
    public class CloseOrderFastOperation : FastOperationBase<CloseOrderArgs, CloseResult>
    {
        private readonly BatchSender sender;
        private readonly PromocodePool pool;

        public CloseOrderFastOperation(BatchSender sender, PromocodePool pool, FooterBuilders footers, ICheckinRepository checkinRepository)
            : base(checkinRepository, footers)
        {
            this.sender = sender;
            this.pool = pool;
        }

        /// <summary>
        /// Runs on every call, so each DoRemote or DoLocal call works on a fresh
        /// CloseOrderOperation.
        /// </summary>
        protected override IPosOperation<CloseOrderArgs, CloseResult> MakeClassicOperationWithFooter(IFooterBuilder footerBuilder)
        {
            return new CloseOrderOperation(sender, pool, footerBuilder);
        }
    }
}
