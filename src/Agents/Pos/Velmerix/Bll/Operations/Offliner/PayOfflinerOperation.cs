/*
 * Records payments on an order. DoRemote waits for the sender's current queue, then sends the
 * payment only when there are discounts or payments. If the send fails, it logs the error, queues
 * a cancel for the same transaction and rethrows. On success it notifies and saves the local order
 * if one exists. DoLocal accepts only a single payment from the "bonus" wallet. It applies that
 * payment locally with the organization, then saves the order and pushes its commands.
 */
using System;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using NLog;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.ValueObjects;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;

namespace Agents.Pos.Velmerix.Bll.Operations.Offliner
{
    public class PayOfflinerOperation : OrderOfflinerOperationBase<PayArgs, object>
    {
        private readonly TimeSpan? syncCallPaymentMethodsTimeout;
        private readonly IOrganizationRepository organizationRepository;

        public PayOfflinerOperation(BatchSender sender, CommandAndRequestQueue requestQueue, IOrderRepository orderRepository,
            IOrganizationRepository organizationRepository, TimeSpan? syncCallPaymentMethodsTimeout = null) : base(requestQueue, orderRepository, sender)
        {
            this.organizationRepository = organizationRepository;
            this.syncCallPaymentMethodsTimeout = syncCallPaymentMethodsTimeout;
        }

        public override object DoRemote(PayArgs request)
        {
            // Earlier queued requests must finish before the payment is sent. This call throws if
            // they do not, and then nothing is sent or cancelled.
            Sender.WaitUntilCurrentQueueIsDoneOrThrow();
            try
            {
                // Example: with Discounts null and Payments empty, nothing is sent, but the local
                // order is still notified and saved below.
                if (request.Discounts?.Length > 0 || request.Payments?.Length > 0)
                    Sender.SendPay(request, syncCallPaymentMethodsTimeout);
            }
            catch (Exception e)
            {
                LogManager.GetCurrentClassLogger().Error("Pay exception. Put SendCancelPayApiMessage to queue. Error: " + e.GetErrorString());
                // The cancel is tagged with the literal "CancelPay" rather than this operation's
                // Name. It carries the failed request's order and transaction ids.
                Sender.ExecuteQueuedNoWait(new CancelPaySubRequest(request.OrderId, request.TransactionId), "CancelPay",
                    request.OrderId);
                // A bare throw rethrows the original exception with its stack trace intact, after
                // the cancel has been queued.
                throw;
            }
            
            var order = GetOrNull(request.OrderId);
            if (order == null)
            {
                return null;
            }
            // Notify runs only after a successful send. An order unknown locally simply returns
            // null.
            order.Notify();
            Save(order);
            return null;
        }

        public override object DoLocal(PayArgs request)
        {
            var order = GetOrNull(request.OrderId);
            if (order == null)
            {
                throw new BusinessException(Name, "Неизвестный заказ");
            }
            
            var paymentRequest = request.Payments.FirstOrDefault(p => p.WalletCode == "bonus");
            // Example: Payments = [bonus 100] passes. [bonus 100, card 50] fails on the length
            // check. [card 50] fails because no bonus payment is found.
            if (paymentRequest == null || request.Payments.Length != 1)
            {
                throw new BusinessException(Name, "При отсутствии связи разрешено оплачивать только бонусами");
            }
            
            var organization = organizationRepository.GetOrNull();
            // The bonus sum and the transaction id form the Payment. The organization may be null,
            // because it comes from GetOrNull.
            order.PayLocalWithBonuses(new Payment(paymentRequest.Sum, request.TransactionId), organization);
            Save(order);
            PushCommands(order);
            return null;
        }
    }
}
