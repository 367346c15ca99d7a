/*
 * Base for operations that build a classic operation on every call and pick its remote or local
 * path. The choice depends on whether the check-in repository holds a check-in for the request's
 * order, and on the IsAllowDoLocal switch. Remote calls get the promocode footer; direct local
 * calls get the failed-promocode footer. Begin and Finally do nothing.
 */
using System;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;

namespace Agents.Pos.Velmerix.Bll.Operations.Fast
{
    public abstract class FastOperationBase<TReq, TResp> : IPosOperation<TReq, TResp>
        where TReq : IWithOrderId
    {
        private readonly ICheckinRepository checkinRepository;
        private readonly FooterBuilders footers;

        protected abstract IPosOperation<TReq, TResp> MakeClassicOperationWithFooter(IFooterBuilder footer);

        public bool IsAllowDoLocal { get; private set; } = true;

        public FastOperationBase(
            ICheckinRepository checkinRepository,
            FooterBuilders footers)
        {
            this.checkinRepository = checkinRepository;
            this.footers = footers;
        }

        public Guid? GlobalRequestId { get; set; }

        public string Name => OperationsHelper.GetName(this);

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            IsAllowDoLocal = isAllowDoLocal;
        }

        /// <summary>
        /// No-op, like Finally: this base keeps no per-call state to set up or release.
        /// </summary>
        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
        }

        public void Finally(Exception e = null)
        {
        }

        /// <summary>
        /// Example: for an order with no recorded check-in while IsAllowDoLocal is true, this takes
        /// the local path, but with the promocode footer rather than the failed-promocode footer
        /// that DoLocal uses.
        /// </summary>
        public TResp DoRemote(TReq request)
        {
            var operation = MakeClassicOperationWithFooter(footers.PromocodeFooter);

            bool hasCheckin = checkinRepository.HasCheckin(request.OrderId);

            if (hasCheckin || !IsAllowDoLocal)
            {
                return operation.DoRemote(request);
            }
            else
            {
                return operation.DoLocal(request);
            }
        }

        public TResp DoLocal(TReq request)
        {
            return MakeClassicOperationWithFooter(footers.FailedPromocodeFooter).DoLocal(request);
        }
    }
}
