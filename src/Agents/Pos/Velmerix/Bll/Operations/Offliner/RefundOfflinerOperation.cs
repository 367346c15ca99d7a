/*
 * Refunds payments on an order. DoRemote sends the refund through Sender. If any refund is from
 * the "bonus" wallet and the order is known locally, it also cancels the local payment and saves
 * the order. DoLocal allows only a full refund of exactly one bonus payment whose transaction id
 * and sum match the order. Any mismatch ends in ThrowServiceUnavaliable, and a partial cancel
 * raises a BusinessException. It then refunds, saves, pushes commands and returns an empty footer.
 */
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    using System;

    public class RefundOfflinerOperation : OrderOfflinerOperationBase<RefundArg, RefundResult>
    {
        private readonly IFooterBuilder footerBuilder;
        private readonly TimeSpan? syncPaymentTimeout;

        public RefundOfflinerOperation(IFooterBuilder footerBuilder, BatchSender sender, CommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository, TimeSpan? syncPaymentTimeout) : base(requestQueue, orderRepository, sender)
        {
            this.footerBuilder = footerBuilder;
            this.syncPaymentTimeout = syncPaymentTimeout;
        }

        public override RefundResult DoRemote(RefundArg request)
        {
            var result = Sender.SendRefund(request, footerBuilder, syncPaymentTimeout);
            // Local state changes only for refunds that include bonuses, and only after the send
            // succeeds.
            var bonusRefunds = request.Refunds.Any(r => r.WalletCode == "bonus");

            if (bonusRefunds)
            {
                var order = GetOrNull(request.OrderId);
                if (order != null)
                {
                    order.CancelPay();
                    Save(order);
                }
            }
            return result;
        }

        public override RefundResult DoLocal(RefundArg request)
        {
            var bonusRefunds = request.Refunds.FirstOrDefault(r => r.WalletCode == "bonus");
            if (bonusRefunds == null)
            {
                ThrowServiceUnavaliable();
            }
            // Example: [bonus 100] passes both checks. [bonus 100, card 20] fails on the count.
            // [card 20] fails on the missing bonus refund.
            if (request.Refunds.Length != 1)
            {
                ThrowServiceUnavaliable();
            }

            // Cancelling individual items offline is rejected, even when the payment check would
            // pass.
            if (request.CancelledItems?.Length > 0)
            {
                throw new BusinessException(Name, "Частичная отмена не предусмотрена для режима оффлайн");    
            }
            
            var order = GetOrNull(request.OrderId);
            // Example: if the order's PaymentId equals the TransactionId and its BonusPaymentSumm
            // is 100, only a bonus refund of exactly 100 proceeds. A 50 refund is rejected.
            if (order == null 
                || order.PaymentId != request.TransactionId
                ||  order.BonusPaymentSumm != bonusRefunds.Sum)
            {
                ThrowServiceUnavaliable();
            }
            order.Refund();
            Save(order);
            PushCommands(order);
            // No promocode is involved in an offline refund, so the footer is an empty string.
            return new RefundResult { ChequeFooter = string.Empty };
        }
    }
}
