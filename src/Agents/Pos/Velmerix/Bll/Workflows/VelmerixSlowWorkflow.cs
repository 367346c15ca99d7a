/*
 * Supplies the same set of POS operations as the offliner workflow, but without a request queue or
 * order, guest and organization repositories. Every order operation is built from the batch sender
 * alone, plus the timeouts, the promocode pool and one footer builder where needed. As in the
 * offliner workflow, each getter creates a new operation object on every access. Only
 * notifications read a repository, and SaveForeignEvents uses the metric sender.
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
using Agents.Pos.Velmerix.Bll.Operations.Slow;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.Velmerix.Bll.Workflows
{
    /// <summary>
    ///     Операции POS-клиента
    /// </summary>
    public class VelmerixSlowWorkflow : IVelmerixWorkflow
    {
        /// <summary>
        /// A single footer builder serves refund, check-ins, cheque footer, close, precheque and
        /// order updates, where the offliner workflow splits bonus and promocode footers.
        /// </summary>
        private readonly IFooterBuilder footerBuilder;
        private readonly MetricSender metricSender;
        private readonly INotificationsRepository notificationsRepository;
        private readonly BatchSender sender;
        private readonly PromocodePool pool;
        /// <summary>
        /// Timeout for Pay and Refund only; syncTimeout covers check-ins, precheque, order updates
        /// and user lookup.
        /// </summary>
        private readonly TimeSpan syncPaymentsTimeout;
        private readonly TimeSpan syncTimeout;

        /// <summary>
        /// The two TimeSpan parameters come last and share a type, so the caller's order decides
        /// which becomes which. syncPaymentTimeout is stored in syncPaymentsTimeout.
        /// </summary>
        public VelmerixSlowWorkflow(BatchSender sender, IFooterBuilder footerBuilder, PromocodePool pool,
            MetricSender metricSender, INotificationsRepository notificationsRepository, TimeSpan syncTimeout,
            TimeSpan syncPaymentTimeout)
        {
            this.sender = sender;
            this.footerBuilder = footerBuilder;
            this.pool = pool;
            this.metricSender = metricSender;
            this.notificationsRepository = notificationsRepository;
            this.syncTimeout = syncTimeout;
            syncPaymentsTimeout = syncPaymentTimeout;
        }

        /// <summary>
        /// Abort, Reset, CancelPay and ResetClosed take only the sender here, unlike their offliner
        /// counterparts, which also take the queue and order repository.
        /// </summary>
        public IPosOperation<Guid, object> Abort
        {
            get { return new AbortOperation(sender); }
        }

        public IPosOperation<ResetArgs, object> Reset
        {
            get { return new ResetOperation(sender); }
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
            get { return new CancelPayOperation(sender); }
        }

        public IPosOperation<PosMode, CheckinRequestsResult> GetCheckinRequests
        {
            get { return new GetCheckinRequestsOperation(sender); }
        }

        public IPosOperation<PayArgs, object> Pay
        {
            // Pay gets the payment timeout but no organization repository.
            get { return new PayOperation(sender, syncPaymentsTimeout); }
        }

        public IPosOperation<Guid, object> ResetClosed
        {
            get { return new ResetClosedOperation(sender); }
        }
        public IPosOperation<Agents.Pos.ApiV2.ApiClient.Subrequests.RefundArg, RefundResult> Refund
        {
            get { return new RefundOperation(footerBuilder, sender, syncPaymentsTimeout); }
        }

        public IPosOperation<CheckinArgs, CheckinResult> Checkin
        {
            get
            {
                return new CheckinOperation(footerBuilder, sender, syncTimeout);
            }
        }

        public IPosOperation<CheckinWithMagicCodesArgs, CheckinResult> CheckinWithMagicCodes
        {
            get
            {
                return new CheckinWithMagicCodesOperation(footerBuilder, sender, syncTimeout);
            }
        }

        public IPosOperation<IWithOrderId, ChequeFooterResult> ChequeFooter
        {
            get { return new ChequeFooterOperation(sender, pool, footerBuilder); }
        }

        public IPosOperation<CloseOrderArgs, CloseResult> CloseOrder
        {
            get { return new CloseOrderOperation(sender, pool, footerBuilder); }
        }

        /// <summary>
        /// Precheque and the order-update operations take sender and pool first. The timeout comes
        /// before the footer for updates but after it for precheque.
        /// </summary>
        public IPosOperation<OrderAndLimits, CheckinResult> Precheque
        {
            get { return new PrechequeOperation(sender, pool, footerBuilder, syncTimeout); }
        }

        public IPosOperation<OrderAndLimits, CheckinResult> UpdateOrder
        {
            get { return new UpdateOrderOperation(sender, pool, syncTimeout, footerBuilder); }
        }

        public IPosOperation<UpdateOrderWithMagicCodesArgs, CheckinResult> UpdateOrderWithMagicCodes
        {
            get { return new UpdateOrderWithMagicCodesOperation(sender, pool, syncTimeout, footerBuilder); }
        }

        public IPosOperation<UserSearchRequest, UserInfoResult> GetUserInfo
        {
            // No guest repository is passed, so user lookup works from the sender and syncTimeout
            // alone.
            get { return new GetUserInfoOperation(sender, syncTimeout); }
        }

        public IPosOperation<ForeignPosEvent[], object> SaveForeignEvents
        {
            get { return new SaveForeignEventsOperation(metricSender); }
        }

        /// <summary>
        /// Notifications come from the local repository in both workflows, because that operation
        /// never calls the sender.
        /// </summary>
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
        /// One-argument constructor: the checkin repository stays null, so there is no anonymous
        /// shortcut. Remote calls always ask the server, and local calls always hand off to
        /// ThrowServiceUnavaliable.
        /// </summary>
        public IPosOperation<Guid, LoyaltyResult> GetLoyaltyResult
        {
            get { return new GetLoyaltyResultOperation(sender); }
        }
    }
}
