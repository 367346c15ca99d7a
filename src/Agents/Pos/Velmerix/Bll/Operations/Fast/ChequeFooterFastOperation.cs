/*
 * Fast cheque footer operation. FastOperationBase decides between remote and local; this class
 * only supplies the classic ChequeFooterOperation, built with the sender, the promocode pool and
 * whichever footer builder the base passes in.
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
    public class ChequeFooterFastOperation : FastOperationBase<IWithOrderId, ChequeFooterResult>
    {
        private readonly BatchSender sender;
        private readonly PromocodePool promocodePool;

        public ChequeFooterFastOperation(BatchSender sender, PromocodePool promocodePool, FooterBuilders footerBuilders, ICheckinRepository repoCheckin)
            : base(repoCheckin, footerBuilders)
        {
            this.sender = sender;
            this.promocodePool = promocodePool;
        }

        /// <summary>
        /// Runs on every DoRemote and DoLocal call, so each call gets a new ChequeFooterOperation.
        /// </summary>
        protected override IPosOperation<IWithOrderId, ChequeFooterResult> MakeClassicOperationWithFooter(IFooterBuilder footerBuilder)
        {
            return new ChequeFooterOperation(sender, promocodePool, footerBuilder);
        }
    }
}
