/*
 * Supplies the full set of POS operations for the offliner mode and acts as a factory: each
 * property getter builds a new operation object on every access. Nothing is cached, so
 * per-instance settings such as GlobalRequestId or the local-mode flag do not carry over between
 * gets. The constructor only stores the shared collaborators, and the getters pass them on.
 * Order-handling operations get the request queue and order repository alongside the batch sender.
 * Lookups such as notifications, payments and loyalty results reuse the same sender-only classes
 * that the slow workflow builds.
 */
using System;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Operations.Offliner;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.Velmerix.Bll.Workflows
{
    /// <summary>
    ///     Операции POS-клиента
    /// </summary>
    public class VelmerixOfflinerWorkflow : IVelmerixWorkflow
    {
        /// <summary>
        /// Footer builder for refund and both check-in operations. It has the same type as
        /// promocodeFooter, so swapping the two constructor arguments would still compile.
        /// </summary>
        private readonly IFooterBuilder bonusPaymentFooter;
        private readonly IGuestRepository guestRepository;
        private readonly MetricSender metricSender;
        private readonly INotificationsRepository notificationsRepository;
        private readonly IOrderRepository orderRepository;
        private readonly IOrganizationRepository organizationRepository;
        /// <summary>
        /// One queue instance is shared by every Offliner-named operation built here. The
        /// sender-only operations below do not receive it.
        /// </summary>
        private readonly CommandAndRequestQueue requestQueue;
        private readonly BatchSender sender;
        private readonly IFooterBuilder promocodeFooter;
        private readonly PromocodePool pool;
        /// <summary>
        /// Timeout used only by Pay and Refund, while syncTimeout goes to check-ins, precheque,
        /// order updates and user lookup. Both are TimeSpan, so a swapped argument order compiles
        /// unnoticed.
        /// </summary>
        private readonly TimeSpan syncCallPaymentMethodsTimeout;
        private readonly TimeSpan syncTimeout;

        /// <summary>
        /// Only stores references and checks none for null, so a null collaborator is passed on to
        /// whichever operation later receives it.
        /// </summary>
        public VelmerixOfflinerWorkflow(BatchSender sender, IOrderRepository orderRepository,
            IGuestRepository guestRepository, IOrganizationRepository organizationRepository,
            INotificationsRepository notificationsRepository, CommandAndRequestQueue requestQueue,
            IFooterBuilder bonusPaymentFooter, IFooterBuilder promocodeFooter, MetricSender metricSender,
            PromocodePool pool, TimeSpan syncTimeout, TimeSpan syncCallPaymentMethodsTimeout)
        {
            this.sender = sender;
            this.orderRepository = orderRepository;
            this.guestRepository = guestRepository;
            this.organizationRepository = organizationRepository;
            this.notificationsRepository = notificationsRepository;
            this.requestQueue = requestQueue;
            this.bonusPaymentFooter = bonusPaymentFooter;
            this.promocodeFooter = promocodeFooter;
            this.metricSender = metricSender;
            this.pool = pool;
            this.syncTimeout = syncTimeout;
            this.syncCallPaymentMethodsTimeout = syncCallPaymentMethodsTimeout;
        }

        /// <summary>
        /// Each read returns a fresh operation, so a caller that configures one must keep that
        /// instance rather than reading the property again.
        /// </summary>
        public IPosOperation<Guid, object> Abort
        {
            get { return new AbortOfflinerOperation(orderRepository, requestQueue, sender); }
        }

        public IPosOperation<ResetArgs, object> Reset
        {
            get { return new ResetOfflinerOperation(sender, requestQueue, orderRepository); }
        }

        public IPosOperation<string, object> ActivateUserBinding
        {
            get { return new ActivateUserBindingOperation(sender); }
        }

        public IPosOperation<CardAndPhone, object> BindCardToPhone
        {
            get { return new BindCardToPhoneOperation(sender); }
        }

        public IPosOperation<CancelPayArgs, object> CancelPay
        {
            get { return new CancelPayOfflinerOperation(orderRepository, requestQueue, sender); }
        }

        public IPosOperation<PosMode, CheckinRequestsResult> GetCheckinRequests
        {
            get { return new GetCheckinRequestsOperation(sender); }
        }

        /// <summary>
        /// Pay needs the organization repository as well as the order repository, and it uses the
        /// payment timeout.
        /// </summary>
        public IPosOperation<PayArgs, object> Pay
        {
            get { return new PayOfflinerOperation(sender, requestQueue, orderRepository, organizationRepository, syncCallPaymentMethodsTimeout); }
        }

        public IPosOperation<Guid, object> ResetClosed
        {
            get { return new ResetClosedOfflinerOperation(sender, requestQueue, orderRepository); }
        }
        /// <summary>
        /// Refund pairs the bonus-payment footer with the payment timeout rather than syncTimeout.
        /// </summary>
        public IPosOperation<Agents.Pos.ApiV2.ApiClient.Subrequests.RefundArg, RefundResult> Refund
        {
            get { return new RefundOfflinerOperation(bonusPaymentFooter, sender, requestQueue, orderRepository, syncCallPaymentMethodsTimeout); }
        }

        /// <summary>
        /// Both check-in variants take the same dependencies in the same order and differ only in
        /// their argument type.
        /// </summary>
        public IPosOperation<CheckinArgs, CheckinResult> Checkin
        {
            get
            {
                return new CheckinOfflinerOperation(bonusPaymentFooter, sender,
                    requestQueue, orderRepository, guestRepository, organizationRepository, syncTimeout);
            }
        }

        public IPosOperation<CheckinWithMagicCodesArgs, CheckinResult> CheckinWithMagicCodes
        {
            get
            {
                return new CheckinOfflinerWithMagicCodesOperation(bonusPaymentFooter, sender,
                    requestQueue, orderRepository, guestRepository, organizationRepository, syncTimeout);
            }
        }

        /// <summary>
        /// Cheque footer and order close both draw on the promocode pool and the promocode footer.
        /// </summary>
        public IPosOperation<IWithOrderId, ChequeFooterResult> ChequeFooter
        {
            get { return new ChequeFooterOfflinerOperation(sender, requestQueue, orderRepository, pool, promocodeFooter); }
        }

        public IPosOperation<CloseOrderArgs, CloseResult> CloseOrder
        {
            get { return new CloseOrderOfflinerOperation(sender, requestQueue, orderRepository, pool, promocodeFooter); }
        }

        /// <summary>
        /// The argument order here differs from UpdateOrder below: guestRepository comes before
        /// pool, and the timeout comes last. Check each constructor when adding a dependency.
        /// </summary>
        public IPosOperation<OrderAndLimits, CheckinResult> Precheque
        {
            get
            {
                return new PrechequeOfflinerOperation(sender, requestQueue, orderRepository,
                    guestRepository, pool, promocodeFooter, syncTimeout);
            }
        }

        public IPosOperation<OrderAndLimits, CheckinResult> UpdateOrder
        {
            get
            {
                return new UpdateOrderOfflinerOperation(sender, requestQueue, orderRepository, pool, syncTimeout
                    , promocodeFooter, guestRepository, organizationRepository);
            }
        }

        public IPosOperation<UpdateOrderWithMagicCodesArgs, CheckinResult> UpdateOrderWithMagicCodes
        {
            get { return new UpdateOrderOfflinerWithMagicCodesOperation(sender, requestQueue, orderRepository, pool, syncTimeout
                    , promocodeFooter, guestRepository, organizationRepository); }
        }

        /// <summary>
        /// User lookup gets the guest repository besides the queue and order repository, with
        /// syncTimeout.
        /// </summary>
        public IPosOperation<UserSearchRequest, UserInfoResult> GetUserInfo
        {
            get { return new GetUserInfoOfflinerOperation(sender, requestQueue, orderRepository, guestRepository, syncTimeout); }
        }

        /// <summary>
        /// From here down, each operation takes only the sender, the metric sender or the
        /// notifications repository, and each is the same class the slow workflow builds.
        /// </summary>
        public IPosOperation<ForeignPosEvent[], object> SaveForeignEvents
        {
            get { return new SaveForeignEventsOperation(metricSender); }
        }

        public IPosOperation<Guid[], Notification[]> GetNotifications
        {
            get { return new GetNotificationsOperation(notificationsRepository); }
        }

        public IPosOperation<Guid, UserData> GetUserBindedToOrder
        {
            get { return new GetUserBindedToOrderOperation(sender); }
        }

        public IPosOperation<DateTime, NotificationsResult> GetFromNotifications
        {
            get { return new GetFromNotificationsOperation(sender); }
        }

        public IPosOperation<Guid, (WalletPayment[] payments, LoyaltyResult loyalty)> GetPayments
        {
            get { return new GetPaymentsOperation(sender); }
        }

        public IPosOperation<Guid, object> SimpleCloseOrder
        {
            get { return new SimpleCloseOperation(sender); }
        }

        /// <summary>
        /// Built with the one-argument constructor, so the operation's checkin repository stays
        /// null and no order is treated as anonymous.
        /// </summary>
        public IPosOperation<Guid, LoyaltyResult> GetLoyaltyResult
        {
            get { return new GetLoyaltyResultOperation(sender); }
        }
    }
}
