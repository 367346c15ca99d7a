using System;
using System.Linq;
using Agents.DomainSpecificTypes;
using Agents.Pos.Core;
using Agents.Pos.Core.Commands;
using Agents.Pos.Core.Commands.DataContracts;
using Agents.Pos.Core.Dal.Repositories;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.Settings;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Xunit;

namespace VelmerixAgent.Tests.Core
{
    public class CoreStorageTests
    {
        internal static Organization Org(decimal maxPercent = 1m, decimal minCash = 0m, decimal threshold = 0m, bool withoutPhoto = true,
            bool onCashDiscount = true, int ttlSeconds = 3600, DateTime? lastFullSync = null) =>
            new Organization(new OrganizationStoredItem
            {
                ExternalId = "ext", MaximumBonusPercent = maxPercent, MinimumCashPayment = minCash, MinimumLocalPaymentBonusThreshold = threshold,
                AllowPaymentWithoutPhoto = withoutPhoto, AllowPayWithBonusesOnCashDiscount = onCashDiscount, GuestDataTtlSeconds = ttlSeconds,
                LastFullSyncTimestamp = lastFullSync
            });

        internal static GuestStoredItem StoredGuest(decimal balance, string card = "12345678", string track = null, string phone = null) =>
            new GuestStoredItem
            {
                Name = "Ivan", BonusBalance = balance, HasPhoto = true, CardNumber = card, CardTrack = track,
                PhoneHash = phone == null ? null : PhoneHashHelper.GetHash(phone), Updated = DateTime.Now
            };

        internal static OrderCashState Cash(Guid orderId, params (string code, decimal sum, decimal discount)[] items) =>
            new OrderCashState
            {
                OrderId = orderId, TableNumber = "5", Number = "12", Sum = items.Sum(i => i.sum), SumAfterDiscount = items.Sum(i => i.sum - i.discount),
                Items = items.Select(i => new OrderItem(Guid.NewGuid(), i.code, i.code, 1, i.sum, i.sum - i.discount, 0, i.discount, null, "food")).ToArray()
            };

        [Fact]
        public void Migrate_CreatesVelmerixDbFromNothing_AndSecondStartAppliesNothing()
        {
            using (var db = new CoreDb())
            using (var context = db.Factory.Create())
            {
                Assert.Equal(5, context.Database.GetAppliedMigrations().Count());
                context.Migrate();
                Assert.Empty(context.Database.GetPendingMigrations());
                Assert.Equal(0, context.Guests.Count() + context.Orders.Count() + context.Promocodes.Count() + context.Epochs.Count()
                                + context.Metrics.Count() + context.SendingRequest.Count() + context.BadRequests.Count()
                                + context.Notifications.Count() + context.CheckinFacts.Count() + context.Organization.Count());
            }
        }

        [Fact]
        public void OrganizationSettings_AreStoredAndReadBack()
        {
            using (var db = new CoreDb())
            {
                var settings = new ActualSettings(Guid.NewGuid(), "paid {PromoCode}", "hello", OrganizationMode.OnlineOnly, true, false,
                    0.5m, 100m, 10.5m, 7200, true, true, true, true);
                var repository = new OrganizationRepositoryWithCache(new OrganizationRepository(db.Factory));
                var item = new OrganizationStoredItem { ExternalId = "ext", Password = "pin" };
                item.FillFromSettings(settings);
                repository.AddOrUpdate(new Organization(item));
                Assert.Equal("ext", repository.GetOrNull().ExternalId);

                var changed = repository.GetOrNull();
                changed.SetSettings(new ActualSettings(settings.ClientId, "b", "f", OrganizationMode.Hybrid, false, false, 0.3m, 0m, 0m, 60, false, false, false, false));
                repository.AddOrUpdate(changed);

                var read = new OrganizationRepository(db.Factory).GetOrNull().StoredItem.ToActualSettings();
                var expected = new ActualSettings(settings.ClientId, "b", "f", OrganizationMode.Hybrid, false, false, 0.3m, 0m, 0m, 60, false, false, false, false);
                Assert.Equal(JsonConvert.SerializeObject(expected), JsonConvert.SerializeObject(read));
                using (var context = db.Factory.Create())
                    Assert.Equal(1, context.Organization.Count());
            }
        }

        [Fact]
        public void GuestSearch_ByPhoneCardTrackIdAndAny()
        {
            using (var db = new CoreDb())
            {
                var guests = new GuestRepository(db.Factory);
                var stored = StoredGuest(10m, "1111222233", "T-9988", "+79161234567");
                guests.AddOrUpdate(new Guest(stored));
                guests.AddOrUpdate(new Guest(StoredGuest(5m, "5555666677")));

                Assert.Equal(stored.LoginEntryId, guests.GetOrNullBy(GuestSearchMethod.Phone("+79161234567")).StoredGuest.LoginEntryId);
                Assert.Equal(stored.LoginEntryId, guests.GetOrNullBy(GuestSearchMethod.Card("1111222233"), out var byTrack).StoredGuest.LoginEntryId);
                Assert.False(byTrack);
                Assert.Equal(stored.LoginEntryId, guests.GetOrNullBy(GuestSearchMethod.Card("T-9988"), out byTrack).StoredGuest.LoginEntryId);
                Assert.True(byTrack);
                Assert.Equal("1111222233", guests.GetOrNullBy(GuestSearchMethod.ById(stored.LoginEntryId)).StoredGuest.CardNumber);
                Assert.Equal(stored.LoginEntryId, guests.GetOrNullBy(GuestSearchMethod.All("9161234567")).StoredGuest.LoginEntryId);
                Assert.Equal("5555666677", guests.GetOrNullBy(GuestSearchMethod.All("5555666677")).StoredGuest.CardNumber);
                Assert.Null(guests.GetOrNullBy(GuestSearchMethod.Card("0000000000"), out byTrack));
                Assert.Null(guests.GetOrNullBy(GuestSearchMethod.Phone("")));
            }
        }

        [Fact]
        public void Order_CheckinPayRefundClose_ChangesStateAndIsKeptInDb()
        {
            using (var db = new CoreDb())
            {
                var orders = new OrderRepository(db.Factory);
                var guests = new GuestRepository(db.Factory);
                guests.AddOrUpdate(new Guest(StoredGuest(100m, track: "T-1")));
                var guest = guests.GetOrNullBy(GuestSearchMethod.Card("T-1"), out var byTrack);
                var organization = Org(maxPercent: 0.5m, minCash: 10m);
                var orderId = Guid.NewGuid();

                var order = orders.GetOrCreate(orderId, out var isNew)
                    .UpdateWith(Cash(orderId, ("A", 60m, 0m), ("B", 40m, 0m)))
                    .UpdateProductLimits(new[] { new ProductLimit { ProductCode = "B", MaxBonusPayment = 10m } })
                    .Checkin(guest, GuestSearchMethod.Card("T-1"), byTrack);
                Assert.True(isNew);
                Assert.Equal(UserSearchScope.TrackNumber, order.DequeueCommands().OfType<BindUserToOrderCommand>().Single().SearchScope);

                // (60 + 40 * 10/40) * 0.5 = 35, below sum - minimum cash (90) and the balance (100)
                Assert.Equal(35m, order.CalcBonusLimit(organization).Absolute);
                Assert.Throws<BusinessException>(() => order.PayLocalWithBonuses(new Payment(35.01m, Guid.NewGuid()), organization));
                order.PayLocalWithBonuses(new Payment(35m, Guid.NewGuid()), organization);
                Assert.Single(order.DequeueCommands().OfType<LocalPayCommand>());
                orders.AddOrUpdate(order);

                order = orders.GetOrNull(orderId);
                Assert.Equal(65m, order.Guest.BonusBalance);
                Assert.Equal(65m, guests.GetOrNullBy(GuestSearchMethod.Card("T-1")).BonusBalance);
                Assert.Equal(35m, order.BonusPaymentSumm);
                Assert.NotNull(order.PaymentId);
                Assert.Equal(GuestUidType.MagnetCard, order.CheckinType.Value.Type);
                Assert.Equal(10m, order.StoredItem.ProductLimits.Single().MaxBonusPayment);
                Assert.Throws<BusinessException>(() => order.PayLocalWithBonuses(new Payment(1m, Guid.NewGuid()), organization));

                order.Refund().Close(DateTimeOffset.Now, 100m);
                Assert.Equal(new[] { typeof(RefundBonusPaymentCommand), typeof(SetSumForBonusesCommand), typeof(SetCloseTimeCommand), typeof(CloseCommand) },
                    order.DequeueCommands().Select(c => c.GetType()));
                orders.AddOrUpdate(order);

                order = orders.GetOrNull(orderId);
                Assert.Equal(100m, order.Guest.BonusBalance);
                Assert.Null(order.PaymentId);
                Assert.NotNull(order.StoredItem.FinishTime);
                Assert.NotNull(order.CloseTime);

                guest.StoredGuest.IsRemoved = true;
                Assert.Throws<BusinessException>(() => orders.GetOrCreate(Guid.NewGuid(), out _).Checkin(guest, GuestSearchMethod.Card("T-1")));
            }
        }

        [Fact]
        public void BonusLimit_RulesRefuseOrCapThePayment()
        {
            var items = new OrderBonusParameters(new[] { new ItemBonusParameter(100m, 1m, 0m), new ItemBonusParameter(50m, 0.2m, 0m) });
            Guest G(decimal balance, bool photo = true, DateTime? updated = null)
            {
                var stored = StoredGuest(balance);
                stored.HasPhoto = photo;
                stored.Updated = updated ?? DateTime.Now;
                return new Guest(stored);
            }

            BonusLimitResult Result(Organization o, Guest g, OrderBonusParameters p = null) => new BonusLimitCalculator(o).CalculateLimit(g, p ?? items).Result;

            Assert.Equal(BonusLimitResult.InsufficientFunds, Result(Org(), G(0m)));
            Assert.Equal(BonusLimitResult.InsufficientFundsForOfflinePayment, Result(Org(threshold: 50m), G(49m)));
            Assert.Equal(BonusLimitResult.GuestHasNoPhoto, Result(Org(withoutPhoto: false), G(10m, photo: false)));
            Assert.Equal(BonusLimitResult.HasCashDiscont,
                Result(Org(onCashDiscount: false), G(10m), new OrderBonusParameters(new[] { new ItemBonusParameter(100m, 1m, 5m) })));
            Assert.Equal(BonusLimitResult.GuestInfoIsOutOfDate,
                Result(Org(ttlSeconds: 60, lastFullSync: DateTime.Now.AddHours(-2)), G(10m, updated: DateTime.Now.AddHours(-1))));
            Assert.Equal(BonusLimitResult.Ok, Result(Org(ttlSeconds: 60, lastFullSync: DateTime.Now.AddHours(-2)), G(10m)));

            // (100 * 1 + 50 * 0.2) * 0.8 = 88; capped by sum - minimum cash = 150 - 70 = 80; then by the balance
            Assert.Equal(80m, new BonusLimitCalculator(Org(maxPercent: 0.8m, minCash: 70m)).CalculateLimit(G(1000m), items).Absolute);
            Assert.Equal(33.33m, new BonusLimitCalculator(Org(maxPercent: 0.8m, minCash: 70m)).CalculateLimit(G(33.333m), items).Absolute);
            Assert.Equal(BonusLimitResult.OrderHasNoUser, new Order(new OrderStoredItem { Id = Guid.NewGuid().ToString() }).CalcBonusLimit(Org()).Result);
        }

        [Fact]
        public void ExpiredOrdersCleanerJob_DeletesOnlyOrdersFinishedLongerAgo()
        {
            using (var db = new CoreDb())
            {
                var orders = new OrderRepository(db.Factory);
                Guid Add(DateTime? finished)
                {
                    var order = orders.GetOrCreate(Guid.NewGuid(), out _);
                    order.StoredItem.FinishTime = finished;
                    orders.AddOrUpdate(order);
                    return order.Id;
                }

                var old = Add(DateTime.Now.AddDays(-31));
                var fresh = Add(DateTime.Now.AddDays(-29));
                var open = Add(null);

                var result = new Agents.Pos.Core.Jobs.ExpiredOrdersCleanerJob(orders, TimeSpan.FromDays(30)).Do();

                Assert.Contains("1 order(s)", result.Message);
                Assert.Null(orders.GetOrNull(old));
                Assert.NotNull(orders.GetOrNull(fresh));
                Assert.NotNull(orders.GetOrNull(open));
            }
        }
    }
}
