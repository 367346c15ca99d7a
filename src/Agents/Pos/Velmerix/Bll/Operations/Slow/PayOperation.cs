/*
 * Sends an order's payments and discounts synchronously, and only while online. It first waits for
 * the sender's queue to drain, or throws, so that anything already queued goes out before the
 * payment. If sending fails, it queues a cancel-pay for the same order and transaction and then
 * rethrows the original exception.
 */
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using NLog;
using System;

namespace Agents.Pos.Velmerix.Bll.Operations.Slow
{
    public class PayOperation : OperationBase<PayArgs, object>
    {
        private readonly TimeSpan? syncCallPaymentMethodsTimeout;
        private readonly ICheckinRepository checkinRepository;
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Without a check-in repository, the check-in flag passed to SendPay is always false.
        /// </summary>
        public PayOperation(BatchSender sender, TimeSpan? syncCallPaymentMethodsTimeout)
            : this(sender, syncCallPaymentMethodsTimeout, null)
        {
        }

        public PayOperation(BatchSender sender, TimeSpan? syncCallPaymentMethodsTimeout, ICheckinRepository checkinRepository)
            : base(sender)
        {
            this.syncCallPaymentMethodsTimeout = syncCallPaymentMethodsTimeout;
            this.checkinRepository = checkinRepository;
        }

        public override object DoRemote(PayArgs request)
        {
            // This wait sits outside the try block, so if it throws, no cancel-pay is queued.
            Sender.WaitUntilCurrentQueueIsDoneOrThrow();
            try
            {
                // Null arrays count as empty. A request with neither discounts nor payments sends
                // nothing and returns null.
                if ((request.Discounts != null && request.Discounts.Length != 0)
                    || (request.Payments != null && request.Payments.Length != 0))
                {
                    Sender.SendPay(request, syncCallPaymentMethodsTimeout, checkinRepository?.HasCheckin(request.OrderId) == true);
                }
            }
            catch (Exception ex)
            {
                logger.Error("Pay exception. Put SendCancelPayApiMessage to queue. Error: [" + ExceptionHelper.GetErrorString(ex) + "]");
                // The queued cancel is logged under the fixed name "CancelPay" rather than this
                // operation's Name, and it is not awaited before the rethrow.
                Sender.ExecuteQueuedNoWait(new CancelPaySubRequest(request.OrderId, request.TransactionId), "CancelPay", request.OrderId);
                throw;
            }

            return null;
        }

        public override object DoLocal(PayArgs request)
        {
            return ThrowServiceUnavaliable();
        }
    }
}
