/*
 * Updates an order together with magic codes, and only while online. It validates the order with
 * empty orders allowed, sends it through the dedicated sender call with the optional timeout, and
 * saves any promocode parsed from the returned footer to the pool under the order id. Offline, it
 * throws ServiceUnavailableException instead of queueing anything.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class UpdateOrderWithMagicCodesOperation : OperationBase<UpdateOrderWithMagicCodesArgs, CheckinResult>
    {
        private readonly IFooterBuilder footerBuilder;
        private readonly PromocodePool pool;
        private readonly TimeSpan? syncTimeout;
        private readonly OrderValidator validator = new OrderValidator(null);

        public UpdateOrderWithMagicCodesOperation(BatchSender sender, PromocodePool pool, TimeSpan? syncTimeout, IFooterBuilder footerBuilder)
            : base(sender)
        {
            this.pool = pool;
            this.syncTimeout = syncTimeout;
            this.footerBuilder = footerBuilder;
        }

        public override CheckinResult DoRemote(UpdateOrderWithMagicCodesArgs request)
        {
            validator.Validate(request.OrderAndLimits, true);
            var result = Sender.SendUpdateOrderWithMagicCodes(request, syncTimeout, footerBuilder);
            BatchResultHelper.TryParsePromocodeAndSaveToPool(pool, request.OrderAndLimits.Order.Id, result.ChequeFooter);
            return result;
        }

        public override CheckinResult DoLocal(UpdateOrderWithMagicCodesArgs request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
