/*
 * Supplies the fast-mode set of POS operations for IVelmerixWorkflow. Every property getter
 * constructs a new operation object on each access and hands it the dependencies stored by the
 * constructor: the batch sender, footer builders, promocode pool, metric sender, notification and
 * checkin repositories, and the two timeouts. No operation is cached, so any state kept inside an
 * operation lasts only as long as the object a caller got from one property read.
 */
using System;
using Agents.TinyWorker;
using Agents.Pos.ApiV2.ApiClient;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.Subrequests;
using Agents.Pos.Core;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll.Cheques;
using Agents.Pos.Velmerix.Bll.Helpers;
using Agents.Pos.Velmerix.Bll.Operations;
using Agents.Pos.Velmerix.Bll.Operations.DTO;
using Agents.Pos.Velmerix.Bll.Operations.Fast;
using Agents.Pos.Velmerix.Bll.Operations.Slow;
using Pos.Api.v2.Contracts;
using Pos.Api.v2.Contracts.Notifications;

namespace Agents.Pos.Velmerix.Bll.Workflows
{
    public class VelmerixFastWorkflow: IVelmerixWorkflow
    {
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

        public IPosOperation<Guid, object> ResetClosed
        {
            get { return new ResetClosedOperation(sender); }
        }

        public IPosOperation<RefundArg, RefundResult> Refund
        {
            get { return new RefundOperation(footers.PromocodeFooter, sender, syncPaymentTimeout); }
        }

        public IPosOperation<UserSearchRequest, UserInfoResult> GetUserInfo
        {
            get { return new GetUserInfoOperation(sender, syncTimeout); }
        }

        /// <summary>
        /// Receives only the metric sender, not the batch sender.
        /// </summary>
        public IPosOperation<ForeignPosEvent[], object> SaveForeignEvents
        {
            get { return new SaveForeignEventsOperation(this.metricSender); }
        }

        public IPosOperation<PosMode, CheckinRequestsResult> GetCheckinRequests
        {
            get { return new GetCheckinRequestsOperation(sender); }
        }

        public IPosOperation<CheckinWithMagicCodesArgs, CheckinResult> CheckinWithMagicCodes
        {
            // Gets the failed-promocode footer, whereas Refund and UpdateOrderWithMagicCodes get
            // PromocodeFooter.
            get { return new CheckinWithMagicCodesOperation(footers.FailedPromocodeFooter, sender, syncTimeout); }
        }

        public IPosOperation<UpdateOrderWithMagicCodesArgs, CheckinResult> UpdateOrderWithMagicCodes
        {
            // The only magic-code operation that also takes the promocode pool.
            get { return new UpdateOrderWithMagicCodesOperation(sender, pool, syncTimeout, footers.PromocodeFooter); }
        }

        public IPosOperation<DateTime, NotificationsResult> GetFromNotifications
        {
            get { return new GetFromNotificationsOperation(sender); }
        }

        public IPosOperation<Guid, (WalletPayment[], LoyaltyResult)> GetPayments
        {
            get { return new GetPaymentsOperation(sender); }
        }

        public IPosOperation<Guid, object> SimpleCloseOrder
        {
            get { return new SimpleCloseOperation(sender); }
        }

        public IPosOperation<PayArgs, object> Pay
        {
            get { return new PayOperation(sender, syncPaymentTimeout, checkinRepository); }
        }

        public IPosOperation<IWithOrderId, ChequeFooterResult> ChequeFooter
        {
            // ChequeFooter, CloseOrder, Precheque and UpdateOrder each get the promocode pool and
            // the whole FooterBuilders set. Checkin gets the footers but not the pool.
            get { return new ChequeFooterFastOperation(sender, pool, footers, checkinRepository);}
        }

        public IPosOperation<CloseOrderArgs, CloseResult> CloseOrder
        {
            get { return new CloseOrderFastOperation(sender, pool, footers, checkinRepository); }
        }

        public IPosOperation<CheckinArgs, CheckinResult> Checkin
        {
            get { return new CheckinFastOperation(footers, sender, checkinRepository, syncTimeout); }
        }

        public IPosOperation<OrderAndLimits, CheckinResult> Precheque
        {
            get { return new PrechequeFastOperation(sender, pool, footers, checkinRepository, syncTimeout); }
        }

        public IPosOperation<OrderAndLimits, CheckinResult> UpdateOrder
        {
            get { return new UpdateOrderFastOperation(sender, pool, footers, checkinRepository, syncTimeout); }
        }

        public IPosOperation<Guid[], Notification[]> GetNotifications
        {
            // Built from the two repositories alone, with no batch sender.
            get { return new GetNotificationsFastOperation(notificationsRepository, checkinRepository);}
        }

        public IPosOperation<Guid, UserData> GetUserBindedToOrder
        {
            get { return new GetUserBindedToOrderOperation(sender, checkinRepository); }
        }

        public IPosOperation<Guid, LoyaltyResult> GetLoyaltyResult
        {
            get { return new GetLoyaltyResultOperation(sender, checkinRepository); }
        }

        /// <summary>
        /// Only stores the arguments. Operations are built later, one for each property read.
        /// </summary>
        public VelmerixFastWorkflow(BatchSender sender, FooterBuilders footers, PromocodePool pool, MetricSender metricSender, INotificationsRepository notificationsRepository, ICheckinRepository checkinRepository, TimeSpan syncTimeout, TimeSpan syncPaymentTimeout)
        {
            this.sender = sender;
            this.footers = footers;
            this.pool = pool;
            this.metricSender = metricSender;
            this.notificationsRepository = notificationsRepository;
            this.checkinRepository = checkinRepository;
            this.syncTimeout = syncTimeout;
            this.syncPaymentTimeout = syncPaymentTimeout;
        }

        /// <summary>
        /// Passed to every operation built here except SaveForeignEvents and GetNotifications.
        /// </summary>
        private readonly BatchSender sender;
        private readonly FooterBuilders footers;
        private readonly PromocodePool pool;
        /// <summary>
        /// Passed only to Refund and Pay. Every other timed operation gets syncTimeout.
        /// </summary>
        private readonly TimeSpan syncPaymentTimeout;
        private readonly MetricSender metricSender;
        private readonly INotificationsRepository notificationsRepository;
        /// <summary>
        /// Passed to Pay, Checkin, ChequeFooter, CloseOrder, Precheque, UpdateOrder,
        /// GetNotifications, GetUserBindedToOrder and GetLoyaltyResult.
        /// </summary>
        private readonly ICheckinRepository checkinRepository;
        private readonly TimeSpan syncTimeout;
    }
}
