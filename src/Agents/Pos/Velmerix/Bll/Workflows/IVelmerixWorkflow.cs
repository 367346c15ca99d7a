/*
 * Lists the POS operations a workflow exposes, each typed by its input and output. Several
 * operations take only a Guid. Those typed with object declare no specific result type. Checkin,
 * precheque and the order updates share one reply shape.
 */
namespace Agents.Pos.Velmerix.Bll.Workflows
{
	using System;
	using ApiV2.ApiClient.Subrequests;
	using Core.Operations;
	using Operations.DTO;
	using global::Pos.Api.v2.Contracts;
	using global::Pos.Api.v2.Contracts.Notifications;

	public interface IVelmerixWorkflow
	{
		IPosOperation<Guid, object> Abort { get; }
		IPosOperation<ResetArgs, object> Reset { get; }
		IPosOperation<string, object> ActivateUserBinding { get; }
		IPosOperation<CardAndPhone, object> BindCardToPhone { get; }
		IPosOperation<CancelPayArgs, object> CancelPay { get; }
		IPosOperation<PosMode, CheckinRequestsResult> GetCheckinRequests { get; }
		IPosOperation<PayArgs, object> Pay { get; }
		IPosOperation<Guid, object> ResetClosed { get; }
		IPosOperation<RefundArg, RefundResult> Refund { get; }

		/// <summary>
		/// Checkin-style operations all return CheckinResult, the shape that ToCheckinResult
		/// builds.
		/// </summary>
		IPosOperation<CheckinArgs, CheckinResult> Checkin { get; }
		IPosOperation<CheckinWithMagicCodesArgs, CheckinResult> CheckinWithMagicCodes { get; }
		/// <summary>
		/// The footer lookup accepts anything that exposes an order id.
		/// </summary>
		IPosOperation<IWithOrderId, ChequeFooterResult> ChequeFooter { get; }
		IPosOperation<CloseOrderArgs, CloseResult> CloseOrder { get; }
		IPosOperation<OrderAndLimits, CheckinResult> Precheque { get; }
		IPosOperation<OrderAndLimits, CheckinResult> UpdateOrder { get; }
		IPosOperation<UpdateOrderWithMagicCodesArgs, CheckinResult> UpdateOrderWithMagicCodes { get; }
		IPosOperation<UserSearchRequest, UserInfoResult> GetUserInfo { get; }
		IPosOperation<ForeignPosEvent[], object> SaveForeignEvents { get; }
		IPosOperation<Guid[], Notification[]> GetNotifications { get; }
		IPosOperation<Guid, UserData> GetUserBindedToOrder { get; }
		IPosOperation<DateTime, NotificationsResult> GetFromNotifications { get; }
		/// <summary>
		/// Returns the payments and the loyalty result together as a named tuple.
		/// </summary>
		IPosOperation<Guid, (WalletPayment[] payments, LoyaltyResult loyalty)> GetPayments { get; }
		IPosOperation<Guid, object> SimpleCloseOrder { get; }
		IPosOperation<Guid, LoyaltyResult> GetLoyaltyResult { get; }
	}
}
