/*
 * Composes and sends the batch for each POS operation: checkin, user lookup, cheque footer, close,
 * pay, precheque, refund and order updates. Each method appends sub-requests to a new Batch in
 * execution order, sends it, and then reads answers from the handles that Add returned. Checkin,
 * precheque, refund and update calls wait for the sender's queue before a synchronous Execute with
 * a timeout. Footer and close requests go through ExecuteQueued with an operation name and order
 * id. SendUserDataRequest and SendPay call Execute without waiting on the queue.
 */
namespace Agents.Pos.Velmerix.Bll.Helpers
{
    using System;
    using System.Linq;
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Subrequests;
    using Agents.Pos.Core.ValueObjects;
    using Agents.Pos.Velmerix.Bll.Cheques;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using global::Pos.Api.v2.Contracts;

    public static class BatchSenderExtensions
    {
        public static CheckinResult SendCheckin(this BatchSender sender, CheckinArgs request,
            IFooterBuilder footerBuilder, TimeSpan? syncTimeout)
        {
            var orderId = request.OrderAndLimits.Order.Id;

            var batch = new Batch();
            // The auth handle sr is passed to BindOrderToUserSubRequest, so the binding uses the
            // user resolved by this authorization within the same batch.
            var sr = batch.Add(request.Auth.GetAuthSubRequest());
            // The order is created or updated before it is bound to the user.
            batch.AddUpdateOrder(request.OrderAndLimits);
            batch.Add(new BindOrderToUserSubRequest(orderId, sr));
            // Result reads are added last so they see the order after every preceding change in
            // the batch.
            var getCheckResults = batch.AddGetCheckinResults(footerBuilder, orderId);
            // Executing is blocked until earlier queued work has finished; if it cannot finish,
            // this call throws and nothing is sent.
            sender.WaitUntilCurrentQueueIsDoneOrThrow();
            sender.Execute(batch, syncTimeout);
            // Handles hold answers only after Execute has returned.
            return getCheckResults.ToCheckinResults();
        }

        public static CheckinResult SendCheckinWithMagicCodes(this BatchSender sender, CheckinWithMagicCodesArgs request,
            IFooterBuilder footerBuilder, TimeSpan? syncTimeout)
        {
            var orderId = request.OrderAndLimits.Order.Id;

            var batch = new Batch();
            var sr = batch.Add(request.Auth.GetAuthSubRequest());
            batch.AddUpdateOrder(request.OrderAndLimits);
            batch.Add(new BindOrderToUserSubRequest(orderId, sr));
            // Magic codes are bound after the user binding and before the results are read, so the
            // returned results reflect them.
            batch.Add(new BindMagicCodesToOrder(orderId, request.MagicCodes));
            var getCheckResults = batch.AddGetCheckinResults(footerBuilder, orderId);
            sender.WaitUntilCurrentQueueIsDoneOrThrow();
            sender.Execute(batch, syncTimeout);
            return getCheckResults.ToCheckinResults();
        }

        public static UserInfoResult SendUserDataRequest(this BatchSender sender, UserSearchRequest request,
            TimeSpan? syncTimeout)
        {
            var batch = new Batch();
            var authSr = batch.Add(new AuthorizeUserSubRequest(request.Credential, request.SearchScope));
            var userDataSr = batch.Add(new GetUserDataSubRequest(authSr));
            // Loyalty info is fetched only on request; otherwise loyaltyInfoSr is null and
            // UserLoyaltyInfo stays null through the ?. call.
            var loyaltyInfoSr = request.WithLoyaltyInfo ? batch.Add(new GetUserLoyaltyInfoSubRequest(authSr)) : null;

            sender.Execute(batch, syncTimeout);

            return new UserInfoResult { UserData = userDataSr.GetAnswer(), UserLoyaltyInfo = loyaltyInfoSr?.GetAnswer() };
        }

        public static ChequeFooterResult SendChequeFooter(this BatchSender sender, Guid orderId,
            IFooterBuilder footerBuilder,
            string operationName)
        {
            var batch = new Batch();
            var chequeFooter = batch.Add(footerBuilder.GetRequestChequeFooterSubRequest(orderId));
            // Unlike the checkin paths, the footer request goes through the sender's queue under
            // the given operation name.
            sender.ExecuteQueued(batch, operationName, orderId);
            return new ChequeFooterResult { ChequeFooter = chequeFooter.GetMultilineAnswer() };
        }

        public static CloseResult SendCloseOrder(this BatchSender sender, CloseOrderArgs request,
            IFooterBuilder footerBuilder, string operationName)
        {
            var batch = new Batch();
            // The close time is taken from the local clock with its offset.
            batch.Add(new SetCloseTimeSubRequest(request.OrderId, DateTimeOffset.Now));
            // The bonus sum goes in as a single wallet entry under the code "bonus".
            var walletSum = new WalletSumForBonus
            {
                WalletCode = "bonus",
                Sum = request.SumForBonus,
            };
            batch.Add(new SetSumForBonusesSubRequest(request.OrderId, new[] { walletSum }));
            // The footer sub-request follows CloseOrderSubRequest, so it is fetched for the closed
            // order. LoyaltyResult.Empty is passed as the second argument.
            var loyaltyResultSr = batch.Add(new CloseOrderSubRequest(request.OrderId), LoyaltyResult.Empty);
            var chequeFooterSr = batch.Add(footerBuilder.GetRequestChequeFooterSubRequest(request.OrderId));

            sender.ExecuteQueued(batch, operationName, request.OrderId);
            return new CloseResult { LoyaltyResult = loyaltyResultSr.GetAnswer(), ChequeFooter = chequeFooterSr.GetMultilineAnswer() };
        }

        public static void SendPay(this BatchSender sender, PayArgs request, TimeSpan? syncCallPaymentMethodsTimeout,
            bool sendPayAnyway = false)
        {
            var batch = new Batch();

            // Discounts are sent only when there are some. Payment is sent when payments exist or
            // sendPayAnyway is set. With neither, Execute receives an empty batch.
            if (request.Discounts != null && request.Discounts.Any())
            {
                batch.Add(new SetAppliedDiscountsSubRequest(request.OrderId, request.Discounts));
            }

            if (sendPayAnyway || (request.Payments != null && request.Payments.Any()))
            {
                batch.Add(new PaySubRequest(request.OrderId, request.TransactionId, request.Payments));
            }

            sender.Execute(batch, syncCallPaymentMethodsTimeout);
        }

        public static CheckinResult SendPrecheque(this BatchSender sender, OrderAndLimits request,
            Promocode alreadyReserved,
            IFooterBuilder footerBuilder, TimeSpan? syncTimeout)
        {
            var batch = new Batch();
            batch.AddUpdateOrder(request);
            batch.Add(new SetPrechequeTimeSubRequest(request.Order.Id, DateTimeOffset.Now));
            // Binds the code reserved earlier, or an empty string when none was reserved.
            batch.Add(new BindPromocodeToOrderSubRequest(alreadyReserved.IsEmpty ? string.Empty : alreadyReserved.PrintableValue, request.Order.Id));
            var getCheckResults = batch.AddGetCheckinResults(footerBuilder, request.Order.Id);
            sender.WaitUntilCurrentQueueIsDoneOrThrow();
            sender.Execute(batch, syncTimeout);
            return getCheckResults.ToCheckinResults();
        }

        public static RefundResult SendRefund(this BatchSender sender, RefundArg request,
            IFooterBuilder footerBuilder, TimeSpan? syncPaymentTimeout)
        {
            // The refund sub-request is given to the Batch constructor, so it comes before the
            // footer request.
            var batch = new Batch(new RefundSubRequest(request));
            var chequeFooter = batch.Add(footerBuilder.GetRequestChequeFooterSubRequest(request.OrderId));
            sender.WaitUntilCurrentQueueIsDoneOrThrow();
            sender.Execute(batch, syncPaymentTimeout);
            return new RefundResult { ChequeFooter = chequeFooter.GetMultilineAnswer() };
        }

        public static CheckinResult SendUpdateOrder(this BatchSender sender, OrderAndLimits orderAndLimits,
            TimeSpan? syncTimeout, IFooterBuilder footerBuilder)
        {
            var batch = new Batch();
            batch.AddUpdateOrder(orderAndLimits);
            // Binds an empty promocode string to the order before the results are read.
            batch.Add(new BindPromocodeToOrderSubRequest(String.Empty, orderAndLimits.Order.Id));
            var getCheckResults = batch.AddGetCheckinResults(footerBuilder, orderAndLimits.Order.Id);
            sender.WaitUntilCurrentQueueIsDoneOrThrow();
            sender.Execute(batch, syncTimeout);
            return getCheckResults.ToCheckinResults();
        }

        public static CheckinResult SendUpdateOrderWithMagicCodes(this BatchSender sender, UpdateOrderWithMagicCodesArgs request,
            TimeSpan? syncTimeout, IFooterBuilder footerBuilder)
        {
            var batch = new Batch();
            batch.AddUpdateOrder(request.OrderAndLimits);
            batch.Add(new BindMagicCodesToOrder(request.OrderAndLimits.Order.Id, request.MagicCodes));
            var getCheckResults = batch.AddGetCheckinResults(footerBuilder, request.OrderAndLimits.Order.Id);
            sender.WaitUntilCurrentQueueIsDoneOrThrow();
            sender.Execute(batch, syncTimeout);
            return getCheckResults.ToCheckinResults();
        }
    }
}
