/*
 * Builds the PosApiRequest for each endpoint the agent calls, without sending anything. Every
 * factory starts from CreateGet, CreatePut or CreatePost with a relative path. It then chains
 * AddUriParam for scalar arguments and SetJsonContent or SetJsonStringContent for a body, and
 * returns the result. NotificationsApi and the ISubRequest classes call these factories, so
 * changing a path or parameter name here changes the request of every caller. The nested PosEvents
 * type exists only to shape the JSON body of one GetSendEventsRequest overload.
 */
namespace Agents.Pos.ApiV2.ApiClient
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Agents.DomainSpecificTypes;
    using Agents.Pos.ApiV2.ApiClient.Client;

    using JetBrains.Annotations;

    using Newtonsoft.Json;

    using global::Pos.Api.v2.Contracts;
    using global::Pos.Api.v2.Contracts.ApiSender;

    public static class Requests
    {
        #region Public methods

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetPosSettingsRequest([NotNull] string uri)
        {
            // Settings come from the fixed relative path "settings", with no parameters and no
            // body.
            return PosApiRequest.CreateGet("settings");
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetAuthorizeUserRequest([NotNull] string credential, UserSearchScope searchScope, int batchId)
        {
            // The search scope and batchId travel as URI parameters next to the credential.
            // AuthorizeUserSubRequest fills batchId with its own batch index.
            PosApiRequest request = PosApiRequest.CreateGet("user")
                .AddUriParam("credential", credential)
                .AddUriParam("searchScope", searchScope)
                .AddUriParam("batchId", batchId);
            return request;
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetAuthorizeUserByTokenRequest([NotNull] string token, int batchId)
        {
            // Same shape as GetAuthorizeUserRequest, but keyed by a token and with no search
            // scope.
            PosApiRequest request = PosApiRequest.CreateGet("user/byToken")
                .AddUriParam("token", token)
                .AddUriParam("batchId", batchId);
            return request;
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetBindCardToPhoneRequest([NotNull] string cardTrackOrNumber, [NotNull] string phoneNumber)
        {
            // PUT to user/bind. Both the card value and the phone number go into URI parameters
            // rather than a body.
            PosApiRequest request = PosApiRequest.CreatePut("user/bind")
                .AddUriParam("cardTrackOrNumber", cardTrackOrNumber)
                .AddUriParam("phoneNumber", phoneNumber);
            return request;
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetActivateUserBindingRequest([NotNull] string activationCode)
        {
            // PUT with the activation code as its only URI parameter and no body.
            PosApiRequest request = PosApiRequest.CreatePut("user/confirm")
                .AddUriParam("activationCode", activationCode);
            return request;
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetUserDataRequest([NotNull] UserRefParam userRef)
        {
            // Unlike the other GET factories, this one puts the user reference into a JSON body
            // instead of URI parameters. GetUserDataSubRequest passes a UserRefParam that holds
            // only a BatchIndex.
            return PosApiRequest.CreateGet("user/data").SetJsonContent(userRef);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetUserLoyaltyInfoRequest([NotNull] UserRefParam userRef)
        {
            // Same body-carrying GET as GetGetUserDataRequest, but on the user/loyaltyInfo path.
            return PosApiRequest.CreateGet("user/loyaltyInfo").SetJsonContent(userRef);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetCreateOrUpdateOrderRequest([NotNull] Order order)
        {
            // The whole order is the JSON body, and unlike the other order/ factories no orderId
            // URI parameter is added.
            return PosApiRequest.CreatePut("order").SetJsonContent(order);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetCreateOrUpdateDeliveryRequest(Guid orderId, [NotNull] Delivery delivery)
        {
            // The order id goes into the URI and the delivery object into the body, on a path
            // separate from the order itself.
            return PosApiRequest.CreatePut("delivery").AddUriParam("orderId", orderId).SetJsonContent(delivery);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetBindOrderToUserRequest(Guid orderId, [NotNull] UserRefParam userRef)
        {
            // POST that binds the order to the user described by the body.
            // BindOrderToUserSubRequest supplies a reference built from another subrequest's
            // BatchIndex.
            return PosApiRequest.CreatePost("order/bind").AddUriParam("orderId", orderId).SetJsonContent(userRef);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetBindMagicCodesToOrderRequest(Guid orderId, [NotNull] string[] magicCodes)
        {
            // The codes array is serialized as the request body, and the order is named in the
            // URI.
            return PosApiRequest.CreatePost("order/bindMagicCodes").AddUriParam("orderId", orderId).SetJsonContent(magicCodes);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetUnbindOrderFromUserRequest(Guid orderId)
        {
            // Sends no body, only the orderId parameter.
            return PosApiRequest.CreatePost("order/unbind").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetCreateOrUpdateProductLimitsRequest(Guid orderId, [NotNull] ProductLimit[] productLimits)
        {
            // PUT with the limits array as body, the same verb the other create-or-update
            // factories use.
            return PosApiRequest.CreatePut("order/productLimits").AddUriParam("orderId", orderId).SetJsonContent(productLimits);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetSetAppliedDiscountsRequest(Guid orderId, [NotNull] AppliedDiscount[] discounts)
        {
            // POST with the discounts array as body.
            return PosApiRequest.CreatePost("order/appliedDiscounts").AddUriParam("orderId", orderId).SetJsonContent(discounts);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetPayRequest(Guid orderId, Guid transactionId, [NotNull] WalletPayment[] walletPayments)
        {
            // Both orderId and transactionId go into the URI. GetCancelPayRequest takes the same
            // pair of ids.
            return PosApiRequest.CreatePost("order/pay").AddUriParam("orderId", orderId).AddUriParam("transactionId", transactionId).
                SetJsonContent(walletPayments);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetLocalPayRequest(Guid orderId, Guid transactionId, [NotNull] WalletPayment[] walletPayments,
            [NotNull] LocalPayAdditionInfo additionInfo)
        {
            // The payments and the additional info are wrapped in one LocalPayData because the
            // request carries a single JSON body. It is posted to offline/pay rather than
            // order/pay.
            var content = new LocalPayData { WalletPayments = walletPayments, AdditionInfo = additionInfo };
            return PosApiRequest.CreatePost("offline/pay").AddUriParam("orderId", orderId).AddUriParam("transactionId", transactionId).SetJsonContent(content);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetCancelPayRequest(Guid orderId, Guid transactionId)
        {
            // Takes the same orderId and transactionId pair as GetPayRequest, and sends no body.
            return PosApiRequest.CreatePost("order/cancelPay").AddUriParam("orderId", orderId).AddUriParam("transactionId", transactionId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetPaymentLimitsRequest(Guid orderId)
        {
            // GET keyed only by orderId. The next two factories follow the same shape on their own
            // paths.
            return PosApiRequest.CreateGet("order/paymentLimits").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetPaymentsRequest(Guid orderId)
        {
            return PosApiRequest.CreateGet("order/payments").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetUserBindedToOrderRequest(Guid orderId)
        {
            return PosApiRequest.CreateGet("order/bindedUser").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetCheckinRequestsRequest(PosMode posMode)
        {
            var request = PosApiRequest.CreateGet("order/checkinRequests");
            request.AddUriParam("posMode", posMode);
            return request;
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetSetSumForBonusesRequest(Guid orderId, [NotNull] WalletSumForBonus[] sums)
        {
            // PUT with the per-wallet sums array as body.
            return PosApiRequest.CreatePut("order/sumForBonuses").AddUriParam("orderId", orderId).SetJsonContent(sums);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetSetCloseTime(Guid orderId, DateTimeOffset closeTime)
        {
            // The close time is sent as the JSON body, not as a URI parameter. GetSetPrechequeTime
            // below uses the same shape.
            return PosApiRequest.CreatePut("order/closeTime").AddUriParam("orderId", orderId).SetJsonContent(closeTime);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetSetPrechequeTime(Guid orderId, DateTimeOffset prechequeTime)
        {
            return PosApiRequest.CreatePut("order/prechequeTime").AddUriParam("orderId", orderId).SetJsonContent(prechequeTime);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetAbortRequest(Guid orderId)
        {
            // POST with only orderId and no body.
            return PosApiRequest.CreatePost("order/abort").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetResetRequest(Guid orderId, bool resetPrechequeTime)
        {
            // The resetPrechequeTime flag is sent as a URI parameter next to orderId.
            return PosApiRequest.CreatePost("order/reset").AddUriParam("orderId", orderId).AddUriParam("resetPrechequeTime", resetPrechequeTime);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetResetClosedRequest(Guid orderId)
        {
            // Uses its own resetClosed path instead of order/reset, and takes no flag.
            return PosApiRequest.CreatePost("order/resetClosed").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetBillChequeFooterRequest(Guid orderId)
        {
            // GET for the bill cheque footer. GetGetChequeFooterRequest below differs only in its
            // path.
            return PosApiRequest.CreateGet("order/billChequeFooter").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetChequeFooterRequest(Guid orderId)
        {
            return PosApiRequest.CreateGet("order/chequeFooter").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetBillChequeFooterFormattedRequest(int tapeWidth, Guid orderId)
        {
            // The formatted variants add tapeWidth before orderId. Apart from that parameter and
            // the path, they match the plain footer requests.
            return PosApiRequest.CreateGet("order/billChequeFooterFormatted").AddUriParam("tapeWidth", tapeWidth).AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetChequeFooterFormattedRequest(int tapeWidth, Guid orderId)
        {
            return PosApiRequest.CreateGet("order/chequeFooterFormatted").AddUriParam("tapeWidth", tapeWidth).AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetBindPromocodeToOrderRequest(string promocode, Guid orderId)
        {
            // POST with the promocode and orderId as URI parameters and no body.
            return PosApiRequest.CreatePost("order/bindPromocode").AddUriParam("promocode", promocode).AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetGetLoyaltyResultRequest(Guid orderId)
        {
            // GET keyed by orderId. CloseOrderSubRequest and GetLoyaltyResultSubRequest both
            // declare LoyaltyResult as their result type.
            return PosApiRequest.CreateGet("order/loyaltyResult").AddUriParam("orderId", orderId);
        }

        /// <summary>
        /// Запрос уведомлений, упублокованных после указанного момента.
        /// </summary>
        /// <param name="from">Указанный момент</param>
        [NotNull]
        [Pure]
        public static PosApiRequest GetGetNotificationsRequest(DateTime from)
        {
            // The path sits under obsolete/, and the moment is sent as the "from" URI parameter.
            return PosApiRequest.CreateGet("obsolete/notifications").AddUriParam("from", from);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetCloseOrderRequest(Guid orderId)
        {
            // POST with only orderId. The subrequest that wraps it declares a LoyaltyResult
            // result.
            return PosApiRequest.CreatePost("order/close").AddUriParam("orderId", orderId);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetRefundRequest(Guid orderId, Guid transactionId, [NotNull] WalletRefund[] refunds,
            [CanBeNull] CancelledOrderItem[] cancelledItems)
        {
            // The refunds and the cancelled items, which may be null, are combined into one
            // RefundInfo so they fit in a single body.
            var refundInfo = new RefundInfo(refunds, cancelledItems);
            return PosApiRequest.CreatePost("order/refund").AddUriParam("orderId", orderId).AddUriParam("transactionId", transactionId).SetJsonContent(refundInfo);
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetReservePromocodes(Guid requestId, int size, TimeSpan? minPromocodeTtl = null)
        {
            // The anonymous object takes its property names from the parameter names, so renaming
            // requestId, size or minPromocodeTtl changes the JSON keys sent. minPromocodeTtl is
            // null unless the caller passes it.
            return PosApiRequest.CreatePost("promocode/reserve").SetJsonContent(new { requestId, size, minPromocodeTtl });
        }

        [NotNull]
        [Pure]
        public static PosApiRequest GetSendEventsRequest([NotNull] IEnumerable<PosEvent> events)
        {
            // The events are wrapped so the body is an object with an "events" key, the same shape
            // the string overload writes by hand.
            var content = new PosEvents { Events = events };
            return PosApiRequest.CreatePost("posEvents/send").SetJsonContent(content);
        }

        /// <summary>
        /// Запрос на отправку сообщений о событиях без десериализации
        /// </summary>
        /// <param name="serializedEvents">Сериализованные сообщения о событиях (JSON)</param>
        [NotNull]
        [Pure]
        public static PosApiRequest GetSendEventsRequest([NotNull] IEnumerable<string> serializedEvents)
        {
            // Each string must already be a complete JSON value, because the strings are joined
            // with commas without parsing or escaping. For {"a":1} and {"b":2} the body becomes {
            // "events": [{"a":1},{"b":2}] }, and an empty sequence gives { "events": [] }.
            string jsonArray = String.Join(",", serializedEvents);
            string json = "{ \"events\": [" + jsonArray + "] }";
            // SetJsonStringContent is used because the body is already text, not an object to
            // serialize.
            return PosApiRequest.CreatePost("posEvents/send").SetJsonStringContent(json);
        }

        #endregion

        #region Nested Types

        /// <summary>
        /// A private body shape used only by the object overload of GetSendEventsRequest. Its
        /// parameterless constructor is what the object initializer there calls.
        /// </summary>
        private sealed class PosEvents
        {
            #region Constructors and Destructors

            public PosEvents()
            {
            }

            #endregion

            #region Properties

            /// <summary>
            /// JsonProperty fixes the key as "events", matching the string overload.
            /// Required.Always makes Newtonsoft.Json reject a null Events value.
            /// </summary>
            [NotNull]
            [JsonProperty(PropertyName = "events", Required = Required.Always)]
            public IEnumerable<PosEvent> Events { get; set; }

            #endregion
        }
        #endregion
    }
}
