// Stand-in for the cloud loyalty backend (see BackendStandIn.cs): the Pos API v2 routes of Requests (Agents.Pos.ApiV2.ApiClient), run alone or as
// parts of a batch. JSON shapes follow the contracts of Pos.Api.v2.Contracts and the subrequests of Agents.Pos.ApiV2.ApiClient; errors are
// JSON {message, description, errorType} as PosApiClient reads them ("bussiness" for a refused operation).
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Newtonsoft.Json.Linq;

    public partial class BackendStandIn
    {
        private sealed class ApiResult
        {
            public int Status;
            public JToken Body;
        }

        private sealed class BatchContext
        {
            public int Index;
            public readonly Dictionary<int, Guid> Users = new Dictionary<int, Guid>();
        }

        private sealed class BackendError : Exception
        {
            public BackendError(int status, string message, string description)
                : base(message)
            {
                Status = status;
                Description = description;
            }

            public int Status { get; }

            public string Description { get; }
        }

        private static JObject Error(string message, string description, string errorType = "bussiness") =>
            new JObject { ["message"] = message, ["description"] = description, ["errorType"] = errorType };

        private static BackendError NotFound(string what) => new BackendError(404, what + " not found", what + " is unknown to the backend");

        private static BackendError Refused(string message, string description) => new BackendError(400, message, description);

        private ApiResult Execute(string method, string route, NameValueCollection query, string body, BatchContext batch)
        {
            route = route.Trim('/');
            lock (sync)
            {
                try
                {
                    var handler = Route(method.ToUpperInvariant() + " " + route);
                    if (handler == null)
                    {
                        var known = KnownRoutes.Any(r => string.Equals(r.Substring(r.IndexOf(' ') + 1), route, StringComparison.OrdinalIgnoreCase));
                        return new ApiResult
                        {
                            Status = known ? 405 : 404,
                            Body = Error(known ? "Method not allowed" : "No such route", method + " " + route, "unexpected"),
                        };
                    }

                    var answer = handler(query, ParseJson(body), batch);
                    return new ApiResult { Status = answer == null ? 204 : 200, Body = answer };
                }
                catch (BackendError e)
                {
                    Console.Error.WriteLine($"BackendStandIn: {method} {route} refused ({e.Status}): {e.Message}: {e.Description}");
                    return new ApiResult { Status = e.Status, Body = Error(e.Message, e.Description) };
                }
                catch (Exception e) when (e is FormatException || e is ArgumentException || e is InvalidCastException || e is Newtonsoft.Json.JsonException)
                {
                    Console.Error.WriteLine($"BackendStandIn: {method} {route}?{string.Join("&", query.AllKeys.Select(k => k + "=" + query[k]))} is a bad request: {e.Message}");
                    return new ApiResult { Status = 400, Body = Error("Bad request", e.Message, "unexpected") };
                }
            }
        }

        private static readonly string[] KnownRoutes =
        {
            "GET settings", "GET user", "GET user/byToken", "PUT user/bind", "PUT user/confirm", "GET user/data", "GET user/loyaltyInfo",
            "PUT order", "PUT delivery", "POST order/bind", "POST order/bindMagicCodes", "POST order/unbind", "PUT order/productLimits",
            "POST order/appliedDiscounts", "POST order/pay", "POST offline/pay", "POST order/cancelPay", "GET order/paymentLimits",
            "GET order/payments", "GET order/bindedUser", "GET order/checkinRequests", "PUT order/sumForBonuses", "PUT order/closeTime",
            "PUT order/prechequeTime", "POST order/abort", "POST order/reset", "POST order/resetClosed", "GET order/billChequeFooter",
            "GET order/chequeFooter", "GET order/billChequeFooterFormatted", "GET order/chequeFooterFormatted", "POST order/bindPromocode",
            "GET order/loyaltyResult", "GET obsolete/notifications", "POST order/close", "POST order/refund", "POST promocode/reserve",
            "POST posEvents/send",
        };

        private Func<NameValueCollection, JToken, BatchContext, JToken> Route(string methodAndRoute)
        {
            switch (KnownRoutes.FirstOrDefault(r => string.Equals(r, methodAndRoute, StringComparison.OrdinalIgnoreCase)))
            {
                case "GET settings": return (q, b, c) => PosSettingsJson();
                case "GET user": return (q, b, c) => AuthorizeUser(q, c);
                case "GET user/byToken": return (q, b, c) => AuthorizeByToken(q, c);
                case "PUT user/bind": return (q, b, c) => BindCardToPhone(q);
                case "PUT user/confirm": return (q, b, c) => ConfirmBinding(q);
                case "GET user/data": return (q, b, c) => UserDataJson(ResolveUser(b, c));
                case "GET user/loyaltyInfo": return (q, b, c) => new JObject { ["url"] = (loyaltyWebPage ?? string.Empty).Replace("{guestId}", ResolveUser(b, c).Id.ToString()) };
                case "PUT order": return (q, b, c) => PutOrder(b);
                case "PUT delivery": return (q, b, c) => Void(() => OrderOf(q).Delivery = b);
                case "POST order/bind": return (q, b, c) => Void(() => Bind(OrderOf(q), ResolveUser(b, c)));
                case "POST order/bindMagicCodes": return (q, b, c) => BindMagicCodes(OrderOf(q), b);
                case "POST order/unbind": return (q, b, c) => Void(() => OpenOrderOf(q).GuestId = null);
                case "PUT order/productLimits": return (q, b, c) => PutLimits(OrderOf(q), b);
                case "POST order/appliedDiscounts": return (q, b, c) => Void(() => OrderOf(q).AppliedDiscounts = (JArray)b ?? new JArray());
                case "POST order/pay": return (q, b, c) => Pay(OpenOrderOf(q), Guid.Parse(Required(q, "transactionId")), (JArray)b);
                case "POST offline/pay": return (q, b, c) => OfflinePay(OrderOf(q), Guid.Parse(Required(q, "transactionId")), (JObject)b);
                case "POST order/cancelPay": return (q, b, c) => CancelPay(OrderOf(q), Guid.Parse(Required(q, "transactionId")));
                case "GET order/paymentLimits": return (q, b, c) => PaymentLimits(OrderOf(q));
                case "GET order/payments": return (q, b, c) => PaymentsJson(OrderOf(q));
                case "GET order/bindedUser": return (q, b, c) => BoundUser(OrderOf(q));
                case "GET order/checkinRequests": return (q, b, c) => CheckinRequestsJson(q["posMode"]);
                case "PUT order/sumForBonuses": return (q, b, c) => Void(() => OrderOf(q).SumForBonuses = ((JArray)b).OfType<JObject>()
                    .Where(w => (string)w["walletCode"] == "bonus").Select(w => (decimal?)w["sum"]).FirstOrDefault());
                case "PUT order/closeTime": return (q, b, c) => Void(() => OrderOf(q).CloseTime = ParseTime(b));
                case "PUT order/prechequeTime": return (q, b, c) => Void(() => OrderOf(q).PrechequeTime = ParseTime(b));
                case "POST order/abort": return (q, b, c) => Abort(OrderOf(q));
                case "POST order/reset": return (q, b, c) => Reset(OrderOf(q), q["resetPrechequeTime"]);
                case "POST order/resetClosed": return (q, b, c) => ResetClosed(OrderOf(q));
                case "GET order/billChequeFooter": return (q, b, c) => new JArray(Footer(OrderOf(q), false));
                case "GET order/chequeFooter": return (q, b, c) => new JArray(Footer(OrderOf(q), true));
                case "GET order/billChequeFooterFormatted": return (q, b, c) => new JArray(Wrap(Footer(OrderOf(q), false), Required(q, "tapeWidth")));
                case "GET order/chequeFooterFormatted": return (q, b, c) => new JArray(Wrap(Footer(OrderOf(q), true), Required(q, "tapeWidth")));
                case "POST order/bindPromocode": return (q, b, c) => BindPromocode(OrderOf(q), q["promocode"]);
                case "GET order/loyaltyResult": return (q, b, c) => LoyaltyResult(OrderOf(q));
                case "GET obsolete/notifications": return (q, b, c) => NotificationsJson(q["from"]);
                case "POST order/close": return (q, b, c) => Close(OrderOf(q));
                case "POST order/refund": return (q, b, c) => RefundOrder(OrderOf(q), Guid.Parse(Required(q, "transactionId")), (JObject)b);
                case "POST promocode/reserve": return (q, b, c) => ReservePromocodes((JObject)b);
                case "POST posEvents/send": return (q, b, c) => ReceiveEvents((JObject)b);
                default: return null;
            }
        }

        private static JToken Void(Action action)
        {
            action();
            return null;
        }

        private static string Required(NameValueCollection query, string name) =>
            query[name] ?? throw new ArgumentException("Query parameter '" + name + "' is required");

        private BackendOrder OrderOf(NameValueCollection query)
        {
            var id = Guid.Parse(Required(query, "orderId"));
            return orders.TryGetValue(id, out var order) ? order : throw NotFound("Order " + id);
        }

        private BackendOrder OpenOrderOf(NameValueCollection query)
        {
            var order = OrderOf(query);
            if (order.Closed)
            {
                throw Refused("Order is closed", "Order " + order.Id + " is already closed");
            }

            return order;
        }

        private static string ParseTime(JToken body)
        {
            var text = (string)body ?? throw new ArgumentException("A date is expected");
            return DateTimeOffset.Parse(text, CultureInfo.InvariantCulture).ToString("o", CultureInfo.InvariantCulture);
        }

        // ---------------- guests ----------------

        [Flags]
        private enum Scope
        {
            Phone = 1,
            Card = 2,
            TrackNumber = 4,
            MagnetCard = 8,
            Id = 16,
            ByUserName = 32,
            PaymentSystems = 64,
        }

        private static int ParseScope(string value)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return 0;
            }

            if (int.TryParse(value, out var number))
            {
                return number;
            }

            var scope = 0;
            foreach (var name in value.Split(','))
            {
                switch (name.Trim().ToLowerInvariant())
                {
                    case "phone": case "andphone": scope |= (int)Scope.Phone; break;
                    case "card": case "andcard": scope |= (int)Scope.Card; break;
                    case "tracknumber": scope |= (int)Scope.TrackNumber; break;
                    case "magnetcard": case "andmagcode": scope |= (int)Scope.MagnetCard; break;
                    case "id": scope |= (int)Scope.Id; break;
                    case "byusername": scope |= (int)Scope.ByUserName; break;
                    case "paymentsystems": scope |= 63 | (int)Scope.PaymentSystems; break; // as the agent's enum: All, and the app tokens
                    case "all": scope |= 63; break;
                    case "none": case "viewed": case "binded": case "byfirstmatch": break;
                    default: throw new ArgumentException("Unknown search scope '" + name + "'");
                }
            }

            return scope;
        }

        /// <summary>Finds a guest by a credential within the scope (UserSearchScope flags; none of the searching flags: anywhere).</summary>
        private Guest FindGuest(string credential, int scope)
        {
            if (string.IsNullOrWhiteSpace(credential))
            {
                return null;
            }

            credential = credential.Trim();
            bool In(Scope flag) => (scope & 127) == 0 || (scope & (int)flag) != 0;
            return guests.FirstOrDefault(g =>
                (In(Scope.Card) || In(Scope.MagnetCard) || In(Scope.ByUserName) || In(Scope.PaymentSystems)) && g.CardNumber == credential
                || (In(Scope.TrackNumber) || In(Scope.MagnetCard) || In(Scope.PaymentSystems)) && g.CardTrack == credential
                || In(Scope.Phone) && SamePhone(g.Phone, credential)
                || In(Scope.Id) && Guid.TryParse(credential, out var id) && g.Id == id
                || In(Scope.PaymentSystems) && g.Tokens.Contains(credential));
        }

        private static bool SamePhone(string phone, string credential)
        {
            string Digits(string s) => new string((s ?? string.Empty).Where(char.IsDigit).ToArray());
            var a = Digits(phone);
            var b = Digits(credential);
            if (a.Length < 10 || b.Length < 10)
            {
                return false;
            }

            return a.Substring(a.Length - 10) == b.Substring(b.Length - 10);
        }

        private JToken AuthorizeUser(NameValueCollection query, BatchContext batch)
        {
            var credential = Required(query, "credential");
            var guest = FindGuest(credential, ParseScope(query["searchScope"]))
                        ?? throw new BackendError(404, "Guest not found", "No guest has the credential '" + credential + "' in scope " + query["searchScope"]);
            return IssueUserToken(guest, "search", batch);
        }

        private JToken AuthorizeByToken(NameValueCollection query, BatchContext batch)
        {
            var token = Required(query, "token");
            var guest = GuestByToken(token) ?? throw new BackendError(404, "Guest not found", "The token '" + token + "' is unknown or expired");
            return IssueUserToken(guest, "token", batch, token);
        }

        private JToken IssueUserToken(Guest guest, string authorizedBy, BatchContext batch, string token = null)
        {
            token = token ?? "usr-" + Guid.NewGuid().ToString("N");
            userTokens[token] = new UserToken { GuestId = guest.Id, AuthorizedBy = authorizedBy };
            if (batch != null)
            {
                batch.Users[batch.Index] = guest.Id;
            }

            return token;
        }

        private Guest GuestByToken(string token)
        {
            if (userTokens.TryGetValue(token, out var issued))
            {
                return guests.First(g => g.Id == issued.GuestId);
            }

            var request = checkinRequests.FirstOrDefault(r => r.Token == token && r.Created + checkinRequestTtl > DateTime.UtcNow);
            if (request != null)
            {
                return guests.First(g => g.Id == request.GuestId);
            }

            return guests.FirstOrDefault(g => g.Tokens.Contains(token));
        }

        /// <summary>A UserRefParam: {"batchIndex": n} (the guest part n of this batch authorized) or {"token": "..."}.</summary>
        private Guest ResolveUser(JToken userRef, BatchContext batch)
        {
            var index = (int?)userRef?["batchIndex"];
            if (index.HasValue)
            {
                if (batch == null || !batch.Users.TryGetValue(index.Value, out var guestId))
                {
                    throw Refused("User reference is not resolved", "Batch part " + index + " authorized no guest");
                }

                return guests.First(g => g.Id == guestId);
            }

            var token = (string)userRef?["token"];
            if (token != null)
            {
                return GuestByToken(token) ?? throw NotFound("User token " + token);
            }

            throw new ArgumentException("A user reference (batchIndex or token) is required");
        }

        private JObject UserDataJson(Guest guest) => new JObject
        {
            ["fullName"] = guest.Name,
            ["birthday"] = guest.Birthday,
            ["photoUrl"] = guest.PhotoUrl,
            ["guestId"] = guest.Id,
            ["hash"] = guest.Hash,
            ["balances"] = new JArray(new JObject { ["walletCode"] = "bonus", ["balance"] = guest.Bonus }),
        };

        private JToken BindCardToPhone(NameValueCollection query)
        {
            var card = Required(query, "cardTrackOrNumber");
            var phone = Required(query, "phoneNumber");
            var guest = guests.FirstOrDefault(g => SamePhone(g.Phone, phone)) ?? throw NotFound("Guest with phone " + phone);
            var owner = guests.FirstOrDefault(g => g.CardNumber == card || g.CardTrack == card);
            if (owner != null && owner != guest)
            {
                throw Refused("Card is taken", "Card " + card + " belongs to another guest");
            }

            string code;
            do
            {
                code = random.Next(100000, 1000000).ToString(CultureInfo.InvariantCulture);
            }
            while (pendingBindings.ContainsKey(code));

            pendingBindings[code] = new PendingBinding { GuestId = guest.Id, Card = card };
            return null;
        }

        private JToken ConfirmBinding(NameValueCollection query)
        {
            var code = Required(query, "activationCode");
            if (!pendingBindings.TryGetValue(code, out var pending))
            {
                throw Refused("Wrong activation code", "No card binding waits for the code " + code);
            }

            pendingBindings.Remove(code);
            var guest = guests.First(g => g.Id == pending.GuestId);
            guest.CardNumber = pending.Card;
            guest.LargeRevision = ++largeRevision;
            return null;
        }

        // ---------------- orders ----------------

        private JToken PutOrder(JToken body)
        {
            var data = body as JObject ?? throw new ArgumentException("An order is expected");
            var id = (Guid?)data["id"] ?? throw new ArgumentException("Order id is required");
            if (!orders.TryGetValue(id, out var order))
            {
                order = new BackendOrder { Id = id };
                orders[id] = order;
            }

            order.Data = data;
            order.Aborted = false;
            return null;
        }

        private JToken PutLimits(BackendOrder order, JToken body)
        {
            order.Limits.Clear();
            foreach (var limit in ((JArray)body ?? new JArray()).OfType<JObject>())
            {
                order.Limits[(string)limit["productCode"] ?? string.Empty] = limit;
            }

            return null;
        }

        private void Bind(BackendOrder order, Guest guest)
        {
            if (order.Closed)
            {
                throw Refused("Order is closed", "A guest can't be bound to the closed order " + order.Id);
            }

            order.GuestId = guest.Id;
            checkinRequests.RemoveAll(r => r.GuestId == guest.Id); // the guest's requests to be checked in are fulfilled
        }

        private JToken BindMagicCodes(BackendOrder order, JToken body)
        {
            foreach (var code in ((JArray)body ?? new JArray()).Values<string>())
            {
                if (!actions.Any(a => string.Equals(a.MagicCode, code, StringComparison.OrdinalIgnoreCase)))
                {
                    throw Refused("Unknown magic code", "No marketing action has the code '" + code + "'");
                }

                if (!order.MagicCodes.Contains(code, StringComparer.OrdinalIgnoreCase))
                {
                    order.MagicCodes.Add(code);
                }
            }

            return null;
        }

        private JToken BindPromocode(BackendOrder order, string promocode)
        {
            if (string.IsNullOrWhiteSpace(promocode))
            {
                return null; // nothing to bind: the order keeps the promocode it has
            }

            if (promocodes.TryGetValue(promocode, out var boundTo) && boundTo.HasValue && boundTo != order.Id)
            {
                throw Refused("Promocode is used", "Promocode " + promocode + " is bound to another order");
            }

            if (order.Promocode != null && order.Promocode != promocode)
            {
                promocodes.Remove(order.Promocode);
            }

            promocodes[promocode] = order.Id;
            order.Promocode = promocode;
            return null;
        }

        private JToken BoundUser(BackendOrder order) =>
            order.GuestId.HasValue ? UserDataJson(guests.First(g => g.Id == order.GuestId)) : null;

        private Guest GuestOf(BackendOrder order) => order.GuestId.HasValue ? guests.First(g => g.Id == order.GuestId) : null;

        private JToken PaymentLimits(BackendOrder order)
        {
            var guest = GuestOf(order);
            return new JArray(
                new JObject { ["walletCode"] = "bonus", ["minSum"] = 0m, ["maxSum"] = BonusLimit(order, guest) },
                new JObject { ["walletCode"] = "paymentCard", ["minSum"] = 0m, ["maxSum"] = guest?.HasPaymentCard == true && !order.Closed ? Due(order) : 0m });
        }

        private static JObject WalletJson(WalletSum wallet) => new JObject
        {
            ["walletCode"] = wallet.WalletCode,
            ["sum"] = wallet.Sum,
            ["legalEntityCode"] = wallet.LegalEntityCode,
        };

        private static JToken PaymentsJson(BackendOrder order) => new JArray(order.ActivePayments()
            .GroupBy(w => new { w.WalletCode, w.LegalEntityCode })
            .Select(g => WalletJson(new WalletSum { WalletCode = g.Key.WalletCode, LegalEntityCode = g.Key.LegalEntityCode, Sum = g.Sum(w => w.Sum) }))
            .Where(w => (decimal)w["sum"] != 0m));

        private static List<WalletSum> ReadWallets(JToken wallets) => ((JArray)wallets ?? new JArray()).OfType<JObject>()
            .Select(w => new WalletSum
            {
                WalletCode = (string)w["walletCode"] ?? throw new ArgumentException("walletCode is required"),
                Sum = Money((decimal?)w["sum"] ?? 0m),
                LegalEntityCode = (Guid?)w["legalEntityCode"],
            }).ToList();

        private JToken Pay(BackendOrder order, Guid transactionId, JArray body)
        {
            if (order.Payments.Any(p => p.TransactionId == transactionId))
            {
                return null; // the same transaction again (a resent batch): already done
            }

            var wallets = ReadWallets(body);
            foreach (var fromApp in order.Payments.Where(p => p.Source == "app" && !p.Cancelled && !p.Confirmed))
            {
                // the POS reporting the sum the guest paid from the app, in the same wallet, confirms that payment: not a second one
                var walletCode = fromApp.Wallets[0].WalletCode;
                var paid = fromApp.Wallets.Sum(w => w.Sum);
                if (wallets.Where(w => w.WalletCode == walletCode).Sum(w => w.Sum) >= paid)
                {
                    fromApp.Confirmed = true;
                    wallets.Add(new WalletSum { WalletCode = walletCode, Sum = -paid });
                }
            }

            var guest = GuestOf(order);
            var bonus = wallets.Where(w => w.WalletCode == "bonus").Sum(w => w.Sum);
            var card = wallets.Where(w => w.WalletCode == "paymentCard").Sum(w => w.Sum);
            var unknown = wallets.FirstOrDefault(w => w.WalletCode != "bonus" && w.WalletCode != "paymentCard" && w.WalletCode != "discount");
            if (unknown != null)
            {
                throw Refused("Unknown wallet", "Wallet '" + unknown.WalletCode + "' is not served");
            }

            if ((bonus != 0m || card != 0m) && guest == null)
            {
                throw Refused("No guest", "Order " + order.Id + " has no guest to pay with");
            }

            if (bonus > BonusLimit(order, guest))
            {
                throw Refused("Bonus payment over the limit", "At most " + BonusLimit(order, guest).ToString(CultureInfo.InvariantCulture) + " may be paid by bonuses");
            }

            if (card > 0m && (!guest.HasPaymentCard || card > Due(order)))
            {
                throw Refused("Payment card refused", "The guest has no payment card or the sum is over what is due");
            }

            if (guest != null)
            {
                ChangeBonus(guest, -bonus);
            }

            order.Payments.Add(new Payment { TransactionId = transactionId, Source = "pos", GuestId = guest?.Id, Wallets = wallets });
            return null;
        }

        // {"WalletPayments": [...], "AdditionInfo": {"userId": ...}}: payments the agent took offline from its synced guests
        private JToken OfflinePay(BackendOrder order, Guid transactionId, JObject body)
        {
            if (order.Payments.Any(p => p.TransactionId == transactionId))
            {
                return null;
            }

            var info = Property(body, "AdditionInfo") as JObject;
            var userId = (Guid?)Property(info, "userId") ?? throw new ArgumentException("AdditionInfo.userId is required");
            var guest = guests.FirstOrDefault(g => g.Id == userId) ?? throw NotFound("Guest " + userId);
            order.GuestId = order.GuestId ?? guest.Id;
            var wallets = ReadWallets(Property(body, "WalletPayments"));
            ChangeBonus(guest, -wallets.Where(w => w.WalletCode == "bonus").Sum(w => w.Sum));
            order.Payments.Add(new Payment { TransactionId = transactionId, Source = "offline", GuestId = guest.Id, Wallets = wallets });
            return null;
        }

        private static JToken Property(JObject obj, string name) =>
            obj?.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase))?.Value;

        private JToken CancelPay(BackendOrder order, Guid transactionId)
        {
            var payment = order.Payments.FirstOrDefault(p => p.TransactionId == transactionId);
            if (payment == null)
            {
                // the payment never arrived: remember the transaction as cancelled so a late pay does not count
                order.Payments.Add(new Payment { TransactionId = transactionId, Source = "pos", Cancelled = true });
                return null;
            }

            if (order.Closed && !payment.Cancelled)
            {
                throw Refused("Order is closed", "Payments of the closed order " + order.Id + " are refunded, not cancelled");
            }

            CancelPayment(payment);
            return null;
        }

        private void CancelPayment(Payment payment)
        {
            if (payment.Cancelled)
            {
                return;
            }

            payment.Cancelled = true;
            var guest = guests.FirstOrDefault(g => g.Id == payment.GuestId);
            if (guest != null)
            {
                ChangeBonus(guest, payment.Wallets.Where(w => w.WalletCode == "bonus").Sum(w => w.Sum));
            }
        }

        private JToken Abort(BackendOrder order)
        {
            if (order.Closed)
            {
                throw Refused("Order is closed", "The closed order " + order.Id + " can't be aborted");
            }

            order.Payments.ForEach(CancelPayment);
            order.GuestId = null;
            order.MagicCodes.Clear();
            order.Aborted = true;
            return null;
        }

        private JToken Reset(BackendOrder order, string resetPrechequeTime)
        {
            if (order.Closed)
            {
                throw Refused("Order is closed", "The closed order " + order.Id + " is reset by order/resetClosed");
            }

            order.GuestId = null;
            order.MagicCodes.Clear();
            order.SumForBonuses = null;
            order.AppliedDiscounts = new JArray();
            if (IsTrue(resetPrechequeTime))
            {
                order.PrechequeTime = null;
            }

            return null;
        }

        private JToken Close(BackendOrder order)
        {
            if (order.Closed)
            {
                return order.ClosedLoyaltyResult; // closing again (a resent batch) answers the same
            }

            order.Accrued = ExpectedAccrual(order);
            var guest = GuestOf(order);
            if (guest != null)
            {
                ChangeBonus(guest, order.Accrued);
            }
            else if (order.Promocode == null)
            {
                BindPromocode(order, NewPromocode());
            }

            order.Closed = true;
            order.CloseTime = order.CloseTime ?? DateTimeOffset.Now.ToString("o", CultureInfo.InvariantCulture);
            order.ClosedLoyaltyResult = LoyaltyResult(order);
            return order.ClosedLoyaltyResult;
        }

        private JToken ResetClosed(BackendOrder order)
        {
            if (!order.Closed)
            {
                return null;
            }

            var guest = GuestOf(order);
            if (guest != null)
            {
                ChangeBonus(guest, -(order.Accrued - order.Refunds.Sum(r => r.ReversedAccrual)));
            }

            order.Refunds.Clear();
            order.Closed = false;
            order.Accrued = 0m;
            order.ClosedLoyaltyResult = null;
            order.CloseTime = null;
            return null;
        }

        // {"walletRefunds": [...], "cancelledOrderItems": [{"productCode", "amount"}]}: wallets go back to the guest; the
        // bonuses accrued for the cancelled items are taken back.
        private JToken RefundOrder(BackendOrder order, Guid transactionId, JObject body)
        {
            if (order.Refunds.Any(r => r.TransactionId == transactionId))
            {
                return null;
            }

            var guest = GuestOf(order);
            var refunds = ReadWallets(body?["walletRefunds"]);
            var bonusBack = refunds.Where(w => w.WalletCode == "bonus").Sum(w => w.Sum);
            var paidByBonus = order.ActivePayments("bonus").Sum(w => w.Sum);
            if (bonusBack > paidByBonus)
            {
                throw Refused("Refund over the payment", "Only " + paidByBonus.ToString(CultureInfo.InvariantCulture) + " was paid by bonuses");
            }

            var cancelledSum = 0m;
            foreach (var cancelled in (body?["cancelledOrderItems"] as JArray ?? new JArray()).OfType<JObject>())
            {
                var items = order.Items.Where(i => (string)i["productCode"] == (string)cancelled["productCode"]).ToList();
                var amount = items.Sum(i => (decimal?)i["amount"] ?? 0m);
                if (amount > 0m)
                {
                    cancelledSum += items.Sum(i => (decimal?)i["sumAfterDiscount"] ?? 0m) / amount * ((decimal?)cancelled["amount"] ?? 0m);
                }
            }

            var reversed = order.Closed && order.SumAfterDiscount > 0m
                ? Math.Min(order.Accrued - order.Refunds.Sum(r => r.ReversedAccrual), Money(order.Accrued * cancelledSum / order.SumAfterDiscount))
                : 0m;
            if (guest != null)
            {
                ChangeBonus(guest, bonusBack - reversed);
            }

            if (bonusBack > 0m)
            {
                // the refunded bonuses no longer pay the order
                order.Payments.Add(new Payment
                {
                    TransactionId = transactionId,
                    Source = "refund",
                    GuestId = guest?.Id,
                    Wallets = new List<WalletSum> { new WalletSum { WalletCode = "bonus", Sum = -bonusBack } },
                });
            }

            order.Refunds.Add(new Refund { TransactionId = transactionId, ReversedAccrual = reversed });
            return null;
        }

        // ---------------- footers ----------------

        /// <summary>The footer lines: the data file's templates for a known guest or an anonymous order, cheque or bill.</summary>
        private List<string> Footer(BackendOrder order, bool cheque)
        {
            var guest = GuestOf(order);
            if (guest == null && order.Promocode == null && !order.Closed)
            {
                BindPromocode(order, NewPromocode());
            }

            var template = footers[(guest != null ? "known" : "anonymous") + (cheque ? "Cheque" : "Bill")] as JArray ?? new JArray();
            var values = new Dictionary<string, string>
            {
                ["{GuestName}"] = guest?.Name ?? string.Empty,
                ["{Balance}"] = Format(guest?.Bonus ?? 0m),
                ["{Accrued}"] = Format(order.Closed ? order.Accrued - order.Refunds.Sum(r => r.ReversedAccrual) : ExpectedAccrual(order)),
                ["{PaidByBonus}"] = Format(order.ActivePayments("bonus").Sum(w => w.Sum)),
                ["{BonusLimit}"] = Format(BonusLimit(order, guest)),
                ["{Discount}"] = Format(RuleDiscount(order)),
                ["{PromoCode}"] = order.Promocode ?? string.Empty,
                ["{Organization}"] = organizationName,
            };
            return template.Values<string>()
                .Select(line => values.Aggregate(line, (text, value) => text.Replace(value.Key, value.Value)))
                .ToList();
        }

        private static string Format(decimal value) => value.ToString("0.00", CultureInfo.InvariantCulture);

        /// <summary>Lines word-wrapped to the tape width.</summary>
        private static IEnumerable<string> Wrap(IEnumerable<string> lines, string tapeWidth)
        {
            var width = int.Parse(tapeWidth, CultureInfo.InvariantCulture);
            foreach (var line in lines)
            {
                if (width < 1 || line.Length <= width)
                {
                    yield return line;
                    continue;
                }

                var current = new StringBuilder();
                foreach (var word in line.Split(' '))
                {
                    for (var rest = word; rest.Length > 0;)
                    {
                        var room = width - current.Length - (current.Length > 0 ? 1 : 0);
                        if (rest.Length <= room)
                        {
                            current.Append(current.Length > 0 ? " " : string.Empty).Append(rest);
                            rest = string.Empty;
                        }
                        else if (current.Length > 0)
                        {
                            yield return current.ToString();
                            current.Clear();
                        }
                        else
                        {
                            yield return rest.Substring(0, width);
                            rest = rest.Substring(width);
                        }
                    }
                }

                if (current.Length > 0)
                {
                    yield return current.ToString();
                }
            }
        }

        // ---------------- check-in requests, notifications, promocodes, events, settings ----------------

        private JToken CheckinRequestsJson(string posMode)
        {
            checkinRequests.RemoveAll(r => r.Created + checkinRequestTtl <= DateTime.UtcNow);
            return new JObject
            {
                ["checkinRequests"] = new JArray(checkinRequests
                    .Where(r => posMode == null || string.Equals(r.PosMode, posMode, StringComparison.OrdinalIgnoreCase))
                    .Select(r =>
                    {
                        var guest = guests.First(g => g.Id == r.GuestId);
                        return new JObject
                        {
                            ["userProfile"] = new JObject
                            {
                                ["userId"] = guest.Id,
                                ["photoUrl"] = guest.PhotoUrl,
                                ["firstName"] = guest.Name?.Split(' ')[0],
                                ["maskedPhone"] = MaskPhone(guest.Phone),
                            },
                            ["timeCreated"] = r.Created,
                            ["index"] = r.Index,
                            ["flowType"] = r.FlowType,
                            ["targetId"] = r.TargetId,
                            ["token"] = r.Token,
                            ["barcode"] = r.Barcode,
                        };
                    })),
            };
        }

        private static string MaskPhone(string phone)
        {
            if (string.IsNullOrEmpty(phone) || phone.Length < 8)
            {
                return phone ?? string.Empty;
            }

            return phone.Substring(0, phone.Length - 7) + "***" + phone.Substring(phone.Length - 4);
        }

        private JToken NotificationsJson(string from)
        {
            var since = string.IsNullOrEmpty(from)
                ? DateTime.MinValue
                : DateTime.Parse(from, CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
            var checkTime = DateTime.UtcNow;
            return new JObject
            {
                ["checkTime"] = checkTime,
                ["notifications"] = new JArray(notifications.Where(n => n.CreatedUtc > since && n.CreatedUtc <= checkTime).Select(n => new JObject
                {
                    ["id"] = n.Id,
                    ["orderId"] = n.OrderId,
                    ["createdOn"] = n.CreatedUtc,
                    ["notificationType"] = n.Type,
                    ["message"] = n.Message,
                    ["userData"] = n.GuestId.HasValue ? UserDataJson(guests.First(g => g.Id == n.GuestId)) : null,
                    ["content"] = n.Content,
                })),
            };
        }

        // {"requestId": client id, "size": n, "minPromocodeTtl": "hh:mm:ss"}: the client's reserved promocodes not yet
        // bound to an order and living long enough, topped up to size
        private JToken ReservePromocodes(JObject body)
        {
            var client = (string)Property(body, "requestId") ?? throw new ArgumentException("requestId is required");
            var size = (int?)Property(body, "size") ?? throw new ArgumentException("size is required");
            var minTtl = Property(body, "minPromocodeTtl");
            var liveUntil = DateTime.UtcNow + (minTtl == null || minTtl.Type == JTokenType.Null ? TimeSpan.Zero : TimeSpan.Parse((string)minTtl, CultureInfo.InvariantCulture));
            var reserved = promocodeClient.Where(p => p.Value == client && promocodes[p.Key] == null && promocodeExpiry[p.Key] >= liveUntil)
                .Select(p => p.Key).Take(size).ToList();
            while (reserved.Count < size)
            {
                var code = NewPromocode();
                promocodeClient[code] = client;
                promocodeExpiry[code] = DateTime.UtcNow + promocodeTtl;
                reserved.Add(code);
            }

            return new JObject
            {
                ["promocodes"] = new JArray(reserved.Select(code => new JObject { ["promocode"] = code, ["whenExpireUtc"] = promocodeExpiry[code] })),
            };
        }

        private JToken ReceiveEvents(JObject body)
        {
            var events = (body?["events"] as JArray)?.OfType<JObject>().ToList() ?? throw new ArgumentException("events are required");
            if (events.Count == 0)
            {
                return new JObject { ["resultCode"] = "ok", ["message"] = "Event list is empty" };
            }

            var bad = events.FindIndex(e => string.IsNullOrEmpty((string)e["eventType"]) || e["timeStamp"] == null);
            if (bad >= 0)
            {
                return new JObject { ["resultCode"] = "error", ["message"] = "Event " + bad + " has no eventType or timeStamp" };
            }

            posEvents.AddRange(events);
            return new JObject { ["resultCode"] = "ok", ["message"] = events.Count + " events received" };
        }

        private JToken PosSettingsJson()
        {
            var answer = (JObject)posSettings.DeepClone();
            answer["organizationName"] = organizationName;
            return answer;
        }
    }
}
