/*
 * Produces the cheque footer for an order. DoRemote asks Sender for the footer by order id.
 * DoLocal returns an empty result when the order is unknown. Otherwise it makes sure the order has
 * a promocode, reserving one from the pool if needed, saves the order, pushes its commands and
 * builds the footer from that promocode.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    public class ChequeFooterOfflinerOperation : OrderOfflinerOperationBase<IWithOrderId, ChequeFooterResult>
    {
        private readonly PromocodePool promocodePool;
        private readonly IFooterBuilder footerBuilder;

        public ChequeFooterOfflinerOperation(BatchSender sender, ICommandAndRequestQueue requestQueue,
            IOrderRepository orderRepository, PromocodePool promocodePool, IFooterBuilder footerBuilder) : base(requestQueue, orderRepository, sender)
        {
            this.promocodePool = promocodePool;
            this.footerBuilder = footerBuilder;
        }

        public override ChequeFooterResult DoRemote(IWithOrderId request)
        {
            return Sender.SendChequeFooter(request.OrderId, footerBuilder, Name);
        }

        public override ChequeFooterResult DoLocal(IWithOrderId request)
        {
            var order = GetOrNull(request.OrderId);
            if (order == null)
            {
                // An unknown order yields a result whose ChequeFooter is left unset, rather than
                // an error.
                return new ChequeFooterResult();
            }
            if (order.Promocode.IsEmpty)
            {
                // Only an empty promocode is replaced. Repeated calls therefore keep the first
                // bound code instead of reserving a new one each time. The reservation is keyed by
                // the order id.
                order.BindPromocode(promocodePool.TryReserve(order.Id));
            }

            Save(order);
            PushCommands(order);
            return new ChequeFooterResult
            {
                ChequeFooter = footerBuilder.CreateFooterWith(order.Promocode)
            };
        }
    }
}
