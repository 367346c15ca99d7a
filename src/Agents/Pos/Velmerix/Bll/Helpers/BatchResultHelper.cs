/*
 * Builds POS API batches and reads their results back, and extracts promocodes from cheque
 * footers. TryParsePromocode finds a single code in footer text, and
 * TryParsePromocodeAndSaveToPool stores that code in the pool as reserved for an order.
 * AddUpdateOrder and AddGetCheckinResults add sub-requests to a batch. AddGetCheckinResults
 * returns handles that are read only after the batch has been executed.
 * AddBindPromocodeIfNotReservedBefore checks the pool first, so a bind request is added only for a
 * newly reserved code.
 */
namespace Agents.Pos.Velmerix.Bll.Helpers
{
    using System;
    using System.Linq;
    using System.Text.RegularExpressions;
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Subrequests;
    using Agents.Pos.Core;
    using Agents.Pos.Core.ValueObjects;
    using Agents.Pos.Velmerix.Bll.Cheques;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using global::Pos.Api.v2.Contracts;

    public static class BatchResultHelper
    {
        public static void TryParsePromocodeAndSaveToPool(
            this PromocodePool promocodePool,
            Guid orderId,
            string responseChequeFooter)
        {
            var promocode = TryParsePromocode(responseChequeFooter);
            // An empty result, from a blank footer, no match or conflicting matches, leaves the
            // pool unchanged.
            if (!promocode.IsEmpty)
            {
                promocodePool.AddReserved(orderId, promocode);
            }
        }

        public static Promocode TryParsePromocode(this string responseChequeFooter)
        {
            if (string.IsNullOrWhiteSpace(responseChequeFooter))
            {
                return Promocode.Empty;
            }

            // Matches four digits, '#', four digits, such as "1234#5678". Matches can sit inside
            // longer digit runs: "123456#7890" yields "3456#7890".
            var promocodes = Regex.Matches(responseChequeFooter, "[0-9]{4}#[0-9]{4}");
            switch (promocodes.Count)
            {
                case 0:
                    return Promocode.Empty;
                case 1:
                    return new Promocode(promocodes[0].Value);
                // Several matches count only if they are all the same text. "1111#2222 …
                // 1111#2222" gives that code, while "1111#2222 … 3333#4444" gives Empty.
                default:
                    var distinctPromocodes = promocodes
                        .Cast<Capture>()
                        .Select(c => c.Value)
                        .Distinct()
                        .ToArray();
                    return distinctPromocodes.Length == 1 ? new Promocode(distinctPromocodes[0]) : Promocode.Empty;
            }
        }

        /// <summary>
        /// Adds the order first and then its product limits, both keyed by the order id, and
        /// returns the same batch so calls can be chained.
        /// </summary>
        public static Batch AddUpdateOrder(this Batch batch, OrderAndLimits orderAndLimits)
        {
            batch.Add(new CreateOrUpdateOrderSubRequest(orderAndLimits.Order));
            batch.Add(new CreateOrUpdateProductLimitsSubRequest(orderAndLimits.Order.Id, orderAndLimits.Limits));
            return batch;
        }

        /// <summary>
        /// The casts on null fix the generic result type of each Add call. The five handles are
        /// wrapped together, and CheckinExpectations turns them into a result once the batch has
        /// run.
        /// </summary>
        public static CheckinExpectations AddGetCheckinResults(this Batch batch, IFooterBuilder footerBuilder, Guid orderId)
        {
            var userSr = batch.Add(new GetUserBindedToOrderSubRequest(orderId), (UserData)null);
            var promocodeSr = batch.Add(footerBuilder.GetRequestChequeFooterSubRequest(orderId), (string[])null);

            var walletPaymentsSr = batch.Add(new GetPaymentsSubRequest(orderId), (WalletPayment[])null);
            var loyaltySr = batch.Add(new GetLoyaltyResultSubRequest(orderId), (LoyaltyResult)null);
            var paramentLimitsSr = batch.Add(new GetPaymentLimitsSubRequest(orderId), (PaymentLimit[]) null);
            return new CheckinExpectations(userSr, promocodeSr, walletPaymentsSr, loyaltySr, paramentLimitsSr);
        }

        /// <summary>
        /// A code already reserved for the order is returned with no new bind request. Otherwise a
        /// new code is reserved, and a bind is added only if the pool yielded one, so Empty can
        /// come back.
        /// </summary>
        public static Promocode AddBindPromocodeIfNotReservedBefore(
            this Batch batch,
            Guid orderId,
            PromocodePool pool)
        {
            var promocode = pool.TryGetReserved(orderId);
            if (!promocode.IsEmpty)
            {
                return promocode;
            }

            promocode = pool.TryReserve(orderId);
            if (!promocode.IsEmpty)
            {
                batch.Add(new BindPromocodeToOrderSubRequest(promocode.PrintableValue, orderId));
            }

            return promocode;
        }

        /// <summary>
        /// Joins the footer lines with Environment.NewLine. A null answer gives an empty string.
        /// </summary>
        public static string GetMultilineAnswer(this SubrequestResult<string[]> chequeFooter)
        {
            var promocodes = chequeFooter.GetAnswer();
            return promocodes != null ? string.Join(Environment.NewLine, promocodes) : string.Empty;
        }
    }
}
