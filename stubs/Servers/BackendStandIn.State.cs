// Stand-in for the cloud loyalty backend (see BackendStandIn.cs): what it holds in memory (guests, orders, payments,
// notifications, check-in requests, promocodes), loaded from Data/backend.json, the loyalty rule computed over it, and the
// public methods that stand for what a guest does in the loyalty app (tests drive state through them).
namespace StandIns
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Newtonsoft.Json.Linq;

    public partial class BackendStandIn
    {
        private readonly List<Guest> guests = new List<Guest>();
        private readonly Dictionary<Guid, BackendOrder> orders = new Dictionary<Guid, BackendOrder>();
        private readonly Dictionary<string, string> organizationSettings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, UserToken> userTokens = new Dictionary<string, UserToken>();
        private readonly List<CheckinRequestState> checkinRequests = new List<CheckinRequestState>();
        private readonly List<NotificationState> notifications = new List<NotificationState>();
        private readonly Dictionary<string, Guid?> promocodes = new Dictionary<string, Guid?>(); // promocode -> order bound to it
        private readonly Dictionary<string, DateTime> promocodeExpiry = new Dictionary<string, DateTime>(); // reserved ones
        private readonly Dictionary<string, string> promocodeClient = new Dictionary<string, string>(); // reserved ones -> requestId
        private readonly Dictionary<string, PendingBinding> pendingBindings = new Dictionary<string, PendingBinding>();
        private readonly List<JObject> posEvents = new List<JObject>();
        private readonly List<LoyaltyAction> actions = new List<LoyaltyAction>();
        private readonly Random random = new Random();

        private int epoch;
        private long largeRevision;
        private long smallRevision;
        private long checkinIndex;
        private int promocodeNumber;
        private string organizationName;
        private string organizationExternalId;
        private decimal bonusAccrualShare;
        private TimeSpan promocodeTtl;
        private TimeSpan checkinRequestTtl;
        private string loyaltyWebPage;
        private JObject footers;
        private JObject posSettings;

        private sealed class Guest
        {
            public Guid Id;
            public string Name;
            public string Phone;
            public string CardNumber;
            public string CardTrack;
            public string Gender;
            public string PhotoUrl;
            public DateTime? Birthday;
            public decimal Bonus;
            public bool HasPaymentCard;
            public List<string> Tokens = new List<string>();
            public long LargeRevision;
            public long SmallRevision;

            // UserData.hash: a stable number of the guest (the agent keys its customers by it)
            public int Hash
            {
                get
                {
                    var bytes = Id.ToByteArray();
                    return (BitConverter.ToInt32(bytes, 0) ^ BitConverter.ToInt32(bytes, 4) ^ BitConverter.ToInt32(bytes, 8) ^ BitConverter.ToInt32(bytes, 12)) & int.MaxValue;
                }
            }
        }

        private sealed class UserToken
        {
            public Guid GuestId;
            public string AuthorizedBy;
        }

        private sealed class LoyaltyAction
        {
            public Guid ProgramId;
            public string Name;
            public string Code;
            public string[] ProductCodes;
            public decimal DiscountPercent;
            public string MagicCode;
            public bool GuestsOnly;
        }

        private sealed class WalletSum
        {
            public string WalletCode;
            public decimal Sum;
            public Guid? LegalEntityCode;
        }

        private sealed class Payment
        {
            public Guid TransactionId;
            public string Source; // pos, offline, app
            public Guid? GuestId;
            public List<WalletSum> Wallets = new List<WalletSum>();
            public bool Cancelled;
            public bool Confirmed; // an app payment the POS has reported
        }

        private sealed class Refund
        {
            public Guid TransactionId;
            public decimal ReversedAccrual;
        }

        private sealed class BackendOrder
        {
            public Guid Id;
            public JObject Data = new JObject();
            public Guid? GuestId;
            public Dictionary<string, JObject> Limits = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            public List<string> MagicCodes = new List<string>();
            public string Promocode;
            public JArray AppliedDiscounts = new JArray();
            public JToken Delivery;
            public decimal? SumForBonuses;
            public string CloseTime;
            public string PrechequeTime;
            public bool Closed;
            public bool Aborted;
            public decimal Accrued;
            public JObject ClosedLoyaltyResult;
            public List<Payment> Payments = new List<Payment>();
            public List<Refund> Refunds = new List<Refund>();

            public decimal Sum => (decimal?)Data["sum"] ?? 0m;

            public decimal SumAfterDiscount => (decimal?)Data["sumAfterDiscount"] ?? Sum;

            public IEnumerable<JObject> Items => (Data["items"] as JArray)?.OfType<JObject>() ?? Enumerable.Empty<JObject>();

            public IEnumerable<WalletSum> ActivePayments(string walletCode = null) =>
                Payments.Where(p => !p.Cancelled).SelectMany(p => p.Wallets)
                    .Where(w => walletCode == null || string.Equals(w.WalletCode, walletCode, StringComparison.OrdinalIgnoreCase));
        }

        private sealed class CheckinRequestState
        {
            public long Index;
            public Guid GuestId;
            public DateTime Created;
            public string PosMode;
            public string FlowType;
            public string TargetId;
            public string Token;
            public string Barcode;
        }

        private sealed class NotificationState
        {
            public Guid Id;
            public Guid? OrderId;
            public DateTime CreatedUtc;
            public int Type;
            public string Message;
            public Guid? GuestId;
            public JObject Content;
        }

        private sealed class PendingBinding
        {
            public Guid GuestId;
            public string Card;
        }

        private void LoadState(JToken data)
        {
            var organization = (JObject)data["organization"];
            organizationName = (string)organization["name"];
            organizationExternalId = (string)organization["externalId"];
            foreach (var setting in ((JObject)organization["settings"]).Properties())
            {
                organizationSettings[setting.Name] = (string)setting.Value;
            }

            posSettings = (JObject)organization["posSettings"] ?? new JObject();
            footers = (JObject)organization["footers"] ?? new JObject();

            var loyalty = (JObject)data["loyalty"];
            bonusAccrualShare = (decimal)loyalty["bonusAccrualShare"];
            promocodeTtl = TimeSpan.Parse((string)loyalty["promocodeTtl"] ?? "7.00:00:00", CultureInfo.InvariantCulture);
            checkinRequestTtl = TimeSpan.Parse((string)loyalty["checkinRequestTtl"] ?? "00:30:00", CultureInfo.InvariantCulture);
            loyaltyWebPage = (string)loyalty["loyaltyWebPage"];
            foreach (var action in (loyalty["actions"] as JArray ?? new JArray()).OfType<JObject>())
            {
                actions.Add(new LoyaltyAction
                {
                    ProgramId = (Guid)action["programId"],
                    Name = (string)action["name"],
                    Code = (string)action["code"],
                    ProductCodes = action["productCodes"]?.Values<string>().ToArray() ?? new[] { "*" },
                    DiscountPercent = (decimal)action["discountPercent"],
                    MagicCode = (string)action["magicCode"],
                    GuestsOnly = (bool?)action["guestsOnly"] ?? false,
                });
            }

            epoch = (int?)data["guestSyncEpoch"] ?? 1;
            foreach (var item in ((JArray)data["guests"]).OfType<JObject>())
            {
                var guest = new Guest
                {
                    Id = (Guid)item["id"],
                    Name = (string)item["name"],
                    Phone = (string)item["phone"],
                    CardNumber = (string)item["cardNumber"],
                    CardTrack = (string)item["cardTrack"],
                    Gender = (string)item["gender"] ?? "Unknown",
                    PhotoUrl = (string)item["photoUrl"],
                    Birthday = item["birthday"] == null || item["birthday"].Type == JTokenType.Null
                        ? (DateTime?)null
                        : DateTime.Parse((string)item["birthday"], CultureInfo.InvariantCulture),
                    Bonus = (decimal?)item["bonus"] ?? 0m,
                    HasPaymentCard = (bool?)item["hasPaymentCard"] ?? false,
                    Tokens = item["tokens"]?.Values<string>().ToList() ?? new List<string>(),
                    LargeRevision = ++largeRevision,
                    SmallRevision = ++smallRevision,
                };
                guests.Add(guest);
            }

            promocodeNumber = random.Next(1, 9000);
        }

        private string Setting(string key) => organizationSettings.TryGetValue(key, out var value) ? value : null;

        private decimal SettingDecimal(string key) =>
            decimal.TryParse(Setting(key), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : 0m;

        private static bool IsTrue(string value) => value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);

        private static decimal Money(decimal value) => Math.Round(value, 2, MidpointRounding.AwayFromZero);

        private static decimal FloorMoney(decimal value) => Math.Floor(value * 100m) / 100m;

        private void ChangeBonus(Guest guest, decimal delta)
        {
            if (delta == 0m)
            {
                return;
            }

            guest.Bonus = Money(guest.Bonus + delta);
            guest.SmallRevision = ++smallRevision;
        }

        // ---------------- the loyalty rule ----------------

        /// <summary>Discounts of the marketing actions that apply to the order, per action and product.</summary>
        private JArray ProgramResults(BackendOrder order)
        {
            var results = new JArray();
            foreach (var program in actions.Where(a => Applies(a, order)).GroupBy(a => a.ProgramId))
            {
                var operations = new JArray();
                foreach (var action in program)
                {
                    foreach (var byProduct in order.Items.Where(i => Matches(action, (string)i["productCode"])).GroupBy(i => (string)i["productCode"]))
                    {
                        var discount = Money(byProduct.Sum(i => (decimal?)i["sum"] ?? 0m) * action.DiscountPercent / 100m);
                        if (order.Limits.TryGetValue(byProduct.Key, out var limit))
                        {
                            var maxDiscount = (decimal?)limit["maxDiscount"] ?? discount;
                            if ((bool?)limit["isFullAmountLimit"] == false)
                            {
                                maxDiscount *= byProduct.Sum(i => (decimal?)i["amount"] ?? 1m);
                            }

                            discount = Math.Min(discount, Money(maxDiscount));
                        }

                        if (discount > 0m)
                        {
                            operations.Add(new JObject
                            {
                                ["code"] = action.Code,
                                ["productCode"] = byProduct.Key,
                                ["productName"] = (string)byProduct.First()["productName"],
                                ["discountSum"] = discount,
                                ["comment"] = action.Name,
                            });
                        }
                    }
                }

                if (operations.Count > 0)
                {
                    results.Add(new JObject { ["programId"] = program.Key, ["name"] = program.First().Name, ["operations"] = operations });
                }
            }

            return results;
        }

        private static bool Matches(LoyaltyAction action, string productCode) =>
            action.ProductCodes.Any(c => c == "*" || string.Equals(c, productCode, StringComparison.OrdinalIgnoreCase));

        private static bool Applies(LoyaltyAction action, BackendOrder order) =>
            (!action.GuestsOnly || order.GuestId.HasValue)
            && (action.MagicCode == null || order.MagicCodes.Any(c => string.Equals(c, action.MagicCode, StringComparison.OrdinalIgnoreCase)));

        /// <summary>
        /// Bonuses the guest may still pay for the order: MaximumBonusPercent (a share) of what the products allow
        /// (their sum after discount, or the product limit's maxBonusPayment), leaving MinimumCashPayment, less what is
        /// already paid by bonuses, within the guest's balance.
        /// </summary>
        private decimal BonusLimit(BackendOrder order, Guest guest)
        {
            if (guest == null || guest.Bonus <= 0m || order.Closed)
            {
                return 0m;
            }

            if (!IsTrue(Setting("AllowPaymentWithoutPhoto")) && string.IsNullOrEmpty(guest.PhotoUrl))
            {
                return 0m;
            }

            if (!IsTrue(Setting("AllowPayWithBonusesOnCashDiscount")) && order.Items.Any(i => ((decimal?)i["discount"] ?? 0m) > 0m))
            {
                return 0m;
            }

            var allowed = 0m;
            foreach (var byProduct in order.Items.GroupBy(i => (string)i["productCode"] ?? string.Empty))
            {
                var productSum = byProduct.Sum(i => (decimal?)i["sumAfterDiscount"] ?? (decimal?)i["sum"] ?? 0m);
                if (order.Limits.TryGetValue(byProduct.Key, out var limit) && limit["maxBonusPayment"] != null)
                {
                    var max = (decimal)limit["maxBonusPayment"];
                    if ((bool?)limit["isFullAmountLimit"] == false)
                    {
                        max *= byProduct.Sum(i => (decimal?)i["amount"] ?? 1m);
                    }

                    productSum = Math.Min(productSum, max);
                }

                allowed += Math.Max(0m, productSum);
            }

            var paidByBonus = order.ActivePayments("bonus").Sum(w => w.Sum);
            var paidOtherwise = order.ActivePayments().Sum(w => w.Sum) - paidByBonus;
            var byShare = allowed * SettingDecimal("MaximumBonusPercent");
            var byCash = order.SumAfterDiscount - SettingDecimal("MinimumCashPayment") - paidOtherwise;
            var limitLeft = Math.Min(byShare, byCash) - paidByBonus;
            return Math.Max(0m, FloorMoney(Math.Min(limitLeft, guest.Bonus)));
        }

        /// <summary>The sum of the discounts the marketing actions give the order.</summary>
        private decimal RuleDiscount(BackendOrder order) => ProgramResults(order).SelectMany(p => p["operations"]).Sum(o => (decimal)o["discountSum"]);

        /// <summary>
        /// What the guest still owes: the order's sum less its loyalty discounts (those the agent posted by order/appliedDiscounts,
        /// or before that the ones the rule applies) and the active payments.
        /// </summary>
        private decimal Due(BackendOrder order)
        {
            var discounts = order.AppliedDiscounts.Count > 0
                ? order.AppliedDiscounts.Sum(d => (decimal?)d["sum"] ?? 0m)
                : RuleDiscount(order);
            return Math.Max(0m, order.SumAfterDiscount - discounts - order.ActivePayments().Sum(w => w.Sum));
        }

        /// <summary>Bonuses accrued on close: bonusAccrualShare of the sum for bonuses (or of the order paid otherwise than by bonuses).</summary>
        private decimal ExpectedAccrual(BackendOrder order)
        {
            if (!order.GuestId.HasValue)
            {
                return 0m;
            }

            var basis = order.SumForBonuses ?? order.SumAfterDiscount - order.ActivePayments("bonus").Sum(w => w.Sum);
            return Math.Max(0m, FloorMoney(basis * bonusAccrualShare));
        }

        private JObject LoyaltyResult(BackendOrder order) => new JObject
        {
            ["totalBonus"] = order.Closed ? order.Accrued : ExpectedAccrual(order),
            ["programResults"] = ProgramResults(order),
        };

        private string NewPromocode()
        {
            string code;
            do
            {
                promocodeNumber = promocodeNumber % 9999 + 1;
                code = organizationExternalId + "#" + promocodeNumber.ToString("0000", CultureInfo.InvariantCulture);
            }
            while (promocodes.ContainsKey(code));

            promocodes[code] = null;
            return code;
        }

        private void Notify(BackendOrder order, int type, string message, Guest guest, JObject content)
        {
            notifications.Add(new NotificationState
            {
                Id = Guid.NewGuid(),
                OrderId = order.Id,
                CreatedUtc = DateTime.UtcNow,
                Type = type,
                Message = message,
                GuestId = guest?.Id,
                Content = content,
            });
        }

        // ---------------- what a guest does in the loyalty app (for tests and demos) ----------------

        /// <summary>
        /// The guest (found by card number, phone, id or app token) asks from the app to be checked in at the POS:
        /// the request is listed by order/checkinRequests for the pos mode ("fastFood" or "tableService") until its token
        /// binds an order or it expires. Returns the request's token.
        /// </summary>
        public string RequestCheckin(string guestCredential, string posMode = "fastFood", string flowType = "earlyCheckin", string targetId = null)
        {
            lock (sync)
            {
                var guest = FindGuest(guestCredential, 0) ?? throw new ArgumentException("No guest " + guestCredential);
                var request = new CheckinRequestState
                {
                    Index = ++checkinIndex,
                    GuestId = guest.Id,
                    Created = DateTime.UtcNow,
                    PosMode = posMode,
                    FlowType = flowType,
                    TargetId = targetId,
                    Token = "chk-" + Guid.NewGuid().ToString("N"),
                };
                request.Barcode = request.Index.ToString("000000000000", CultureInfo.InvariantCulture);
                checkinRequests.Add(request);
                return request.Token;
            }
        }

        /// <summary>
        /// The guest pays the order from the app with a wallet ("paymentCard": the bank card linked in the app; "bonus": the
        /// bonus balance, within the bonus limit). Sum null pays what is due; it is split among the legal entities of the order's
        /// items (ByLegalEntities). The order gets the guest if it had none, and a
        /// payment notification (autoClose: the POS may close the order when it is fully paid). Returns the transaction id.
        /// </summary>
        public Guid PayFromApp(Guid orderId, string guestCredential, decimal? sum = null, string walletCode = "paymentCard", bool autoClose = false)
        {
            lock (sync)
            {
                if (!orders.TryGetValue(orderId, out var order) || order.Closed || order.Aborted)
                {
                    throw new InvalidOperationException("Order " + orderId + " is not open here");
                }

                var guest = FindGuest(guestCredential, 0) ?? throw new ArgumentException("No guest " + guestCredential);
                if (order.GuestId.HasValue && order.GuestId != guest.Id)
                {
                    throw new InvalidOperationException("Order " + orderId + " belongs to another guest");
                }

                order.GuestId = guest.Id;
                var due = Due(order);
                var amount = Money(sum ?? due);
                if (walletCode == "bonus")
                {
                    if (amount > BonusLimit(order, guest))
                    {
                        throw new InvalidOperationException("Bonus payment over the limit");
                    }

                    ChangeBonus(guest, -amount);
                }
                else if (walletCode != "paymentCard" || !guest.HasPaymentCard || amount > due)
                {
                    throw new InvalidOperationException("The guest can't pay " + amount + " by " + walletCode);
                }

                var payment = new Payment { TransactionId = Guid.NewGuid(), Source = "app", GuestId = guest.Id, Wallets = ByLegalEntities(order, walletCode, amount) };
                order.Payments.Add(payment);
                var left = Due(order);
                Notify(order, 1, "Order paid from the app", guest, new JObject
                {
                    ["payments"] = new JArray(payment.Wallets.Select(WalletJson)),
                    ["isPaid"] = left == 0m,
                    ["sumToPay"] = left,
                    ["autoClose"] = autoClose,
                });
                return payment.TransactionId;
            }
        }

        /// <summary>
        /// The sum split among the legal entities of the order's items (their legalEntityCode, as the POS sent it) in proportion
        /// to the items' sums: each part floored to cents, the last taking the rest so the parts add up to the sum.
        /// </summary>
        private static List<WalletSum> ByLegalEntities(BackendOrder order, string walletCode, decimal amount)
        {
            var shares = order.Items.GroupBy(i => (Guid?)i["legalEntityCode"])
                .Select(g => new { LegalEntityCode = g.Key, Sum = g.Sum(i => (decimal?)i["sumAfterDiscount"] ?? (decimal?)i["sum"] ?? 0m) })
                .Where(s => s.Sum > 0m)
                .ToList();
            var total = shares.Sum(s => s.Sum);
            if (total <= 0m)
            {
                return new List<WalletSum> { new WalletSum { WalletCode = walletCode, Sum = amount } };
            }

            var parts = shares.Select(s => new WalletSum { WalletCode = walletCode, LegalEntityCode = s.LegalEntityCode, Sum = FloorMoney(amount * s.Sum / total) }).ToList();
            parts[parts.Count - 1].Sum = amount - parts.Take(parts.Count - 1).Sum(p => p.Sum);
            return parts;
        }

        /// <summary>An anonymous guest registers a closed cheque by the promocode printed on it: the guest gets the order and its bonuses.</summary>
        public decimal RegisterCheque(string promocode, string guestCredential)
        {
            lock (sync)
            {
                var guest = FindGuest(guestCredential, 0) ?? throw new ArgumentException("No guest " + guestCredential);
                if (!promocodes.TryGetValue(promocode, out var orderId) || orderId == null || !orders[orderId.Value].Closed || orders[orderId.Value].GuestId.HasValue)
                {
                    throw new InvalidOperationException("Promocode " + promocode + " names no closed anonymous order");
                }

                var order = orders[orderId.Value];
                order.GuestId = guest.Id;
                order.Accrued = ExpectedAccrual(order);
                ChangeBonus(guest, order.Accrued);
                return order.Accrued;
            }
        }

        /// <summary>The guest's bonus balance (guest by card number, phone, id or app token).</summary>
        public decimal BonusBalance(string guestCredential)
        {
            lock (sync)
            {
                return (FindGuest(guestCredential, 0) ?? throw new ArgumentException("No guest " + guestCredential)).Bonus;
            }
        }

        /// <summary>What the backend knows of an order (null when unknown), as JSON: the order, guest, payments, state.</summary>
        public JObject OrderState(Guid orderId)
        {
            lock (sync)
            {
                if (!orders.TryGetValue(orderId, out var order))
                {
                    return null;
                }

                return new JObject
                {
                    ["order"] = order.Data.DeepClone(),
                    ["guestId"] = order.GuestId,
                    ["promocode"] = order.Promocode,
                    ["magicCodes"] = new JArray(order.MagicCodes),
                    ["closed"] = order.Closed,
                    ["aborted"] = order.Aborted,
                    ["accrued"] = order.Accrued,
                    ["sumForBonuses"] = order.SumForBonuses,
                    ["closeTime"] = order.CloseTime,
                    ["prechequeTime"] = order.PrechequeTime,
                    ["due"] = Due(order),
                    ["payments"] = new JArray(order.Payments.Select(p => new JObject
                    {
                        ["transactionId"] = p.TransactionId,
                        ["source"] = p.Source,
                        ["guestId"] = p.GuestId,
                        ["cancelled"] = p.Cancelled,
                        ["wallets"] = new JArray(p.Wallets.Select(WalletJson)),
                    })),
                    ["appliedDiscounts"] = order.AppliedDiscounts.DeepClone(),
                };
            }
        }

        /// <summary>The activation code sent to the phone by user/bind (null when none is pending).</summary>
        public string ActivationCodeFor(string phone)
        {
            lock (sync)
            {
                return pendingBindings.Where(p => SamePhone(guests.First(g => g.Id == p.Value.GuestId).Phone, phone)).Select(p => p.Key).LastOrDefault();
            }
        }

        /// <summary>Changes an organization setting that the settings API hands out (and the loyalty rule uses).</summary>
        public void SetSetting(string key, string value)
        {
            lock (sync)
            {
                organizationSettings[key] = value;
            }
        }

        /// <summary>The POS events received by posEvents/send.</summary>
        public JObject[] PosEvents()
        {
            lock (sync)
            {
                return posEvents.Select(e => (JObject)e.DeepClone()).ToArray();
            }
        }
    }
}
