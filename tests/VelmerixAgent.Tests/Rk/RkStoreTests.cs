using System;
using System.IO;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Dal;
using Agents.Pos.Velmerix.Rk.Dal.Repositories;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace VelmerixAgent.Tests.Rk
{
    /// <summary>rkpos.db created from nothing in a temp directory, as RkAppBuilder.InitializeDb does.</summary>
    public sealed class RkDb : IDisposable
    {
        public string Directory { get; } = Path.Combine(Path.GetTempPath(), "rkpos-" + Guid.NewGuid().ToString("N"));
        public DbContextFactory Factory { get; }

        public RkDb()
        {
            System.IO.Directory.CreateDirectory(Directory);
            Factory = DbContextFactory.Sqlite(Path.Combine(Directory, "rkpos.db"), true);
            using (var db = Factory.Create("InitializeDb"))
                db.Migrate();
        }

        public void Dispose()
        {
            Factory.Dispose();
            try { System.IO.Directory.Delete(Directory, true); } catch (IOException) { }
        }
    }

    public class RkStoreTests
    {
        [Fact]
        public void Migrate_CreatesRkposDbFromNothing_AndSecondStartAppliesNothing()
        {
            using (var db = new RkDb())
            using (var context = db.Factory.Create())
            {
                Assert.Equal(15, context.Database.GetAppliedMigrations().Count());
                Assert.Empty(context.Database.GetPendingMigrations());
                context.Migrate();
                Assert.Equal(15, context.Database.GetAppliedMigrations().Count());
                Assert.Equal(0, context.Customers.Count() + context.Orders.Count() + context.CheckIns.Count() + context.PriceLimits.Count()
                    + context.Settings.Count() + context.OrderPositions.Count() + context.Payments.Count() + context.OrderFiscalCheques.Count()
                    + context.PushDiscountTasks.Count());
            }
        }

        [Fact]
        public void OrdersPositionsAndPayments_AreFoundByGuidInAnyCase_AndUpdatedInBulk()
        {
            const string order = "{5C1D3E8A-0B4F-4E7A-9D1E-AAAABBBBCCCC}";
            var lower = order.ToLowerInvariant();
            using (var db = new RkDb())
            {
                var orders = new OrderInfoRepository(db.Factory);
                orders.Save(new OrderInfo { Guid = order, Number = "12", State = ChequeStateEnum.Pay, OpenTime = new DateTime(2024, 5, 1, 12, 0, 0) });
                orders.Save(new OrderInfo { Guid = "{other}", Number = "13", State = ChequeStateEnum.Close });
                var saved = orders.GetByGuid(lower);
                Assert.Equal("12", saved.Number);
                saved.State = ChequeStateEnum.Close;
                orders.Save(saved);
                Assert.Equal(2, orders.GetAllByStates(new[] { ChequeStateEnum.Close }).Count);
                Assert.Null(orders.GetByGuid(null));

                var positions = new OrderPositionInfoRepository(db.Factory);
                positions.SavePositions(Enumerable.Range(1, 3).Select(uni => new OrderPositionInfo
                {
                    OrderGuid = order, Uni = uni, Guid = "{p" + uni + "}", Amount = 10.5m * uni, Quantity = 1, PrechequeGuid = uni < 3 ? "{PRE}" : null
                }).ToList());
                Assert.True(positions.HasPositions(lower));
                Assert.Equal(21m, positions.GetByUni(lower, 2).Amount);
                Assert.Equal(2, positions.GetByPrechequeGuid("{pre}").Count);
                Assert.Single(positions.GetByOrderGuid(lower), p => p.PrechequeGuid == null);

                positions.PrechequeCheckPositions(lower, new[] { 1, 3 }, true);
                positions.ChequeCheckPositions(lower, new[] { 2 }, true);
                var checkedPositions = positions.GetByOrderGuid(order).OrderBy(p => p.Uni).ToList();
                Assert.Equal(new[] { true, false, true }, checkedPositions.Select(p => p.IsPrechequeChecked));
                Assert.Equal(new[] { false, true, false }, checkedPositions.Select(p => p.IsChequeChecked));
                Assert.True(positions.HasChequePositions(lower, true));
                positions.ChequeCheckAllPositions(lower, false);
                Assert.False(positions.HasChequePositions(order, true));
                positions.RemovePositionsByPrechequeGuid("{pre}");
                Assert.Equal(3, positions.GetByOrderGuid(order).Single().Uni);

                var payments = new PaymentInfoRepository(db.Factory);
                payments.SavePayments(new[]
                {
                    new PaymentInfo { OrderGuid = order, WalletCode = "bonus", Amount = 5m, FrCode = "{FR1}" },
                    new PaymentInfo { OrderGuid = order, WalletCode = "cash", Amount = 7m, FrCode = "{FR2}" }
                });
                payments.ChangeChequeGuid(lower, "{fr1}", "{CHEQUE}");
                Assert.Equal("bonus", payments.GetByChequeGuid("{cheque}").Single().WalletCode);
                Assert.Equal("cash", payments.GetByChequeGuid(null).Single().WalletCode);
                payments.RemoveByOrderGuid(lower);
                Assert.Empty(payments.GetByOrderGuid(order));
            }
        }

        [Fact]
        public void CustomersCheckInsSettingsLimitsAndTasks_AreReadBackAsWritten()
        {
            const string order = "{ORDER-1}";
            using (var db = new RkDb())
            {
                var customers = new CustomerInfoRepository(db.Factory);
                customers.Save(new CustomerInfo { CardNumber = 777, Credential = "+7900", RecordDate = DateTime.Now, OrderGuid = order, Hash = 42, AnonymousMAFlag = true });
                customers.Save(new CustomerInfo { CardNumber = 778, Credential = "+7901", RecordDate = DateTime.Now, OrderGuid = order, AnonymousMAFlag = false });
                Assert.Equal("+7900", customers.GetByHash(42).Credential);
                Assert.Equal("+7901", customers.GetByCardNumber(778).Credential);
                Assert.Equal(2, customers.GetListByOrderGuid("{order-1}").Count);
                customers.RemoveAllByOrderGuidWoAnonymous(order);
                Assert.Equal(777, customers.GetListByOrderGuid(order).Single().CardNumber);

                var checkIns = new CheckInInfoRepository(db.Factory);
                checkIns.Save(new CheckInInfo { CheckInIndex = 5, Token = "tok" });
                Assert.Equal("tok", checkIns.GetByIndex(5).Token);

                var settings = new SettingsRepository(db.Factory);
                settings.Save(new SettingInfo { SettingName = "PriceLimitsVersion", SettingValue = "3" });
                var setting = settings.GetByName("pricelimitsversion");
                setting.SettingValue = "4";
                settings.Save(setting);
                Assert.Equal("4", settings.GetAll().Single().SettingValue);

                var limits = new PriceLimitsRepository(db.Factory);
                limits.Save(new PriceLimitInfo { ObjectId = "1001", Guid = "{DISH}", MinPrice = 12.34m });
                Assert.Equal(12.34m, limits.GetByGuid("{dish}").MinPrice);
                limits.RemoveAll();
                Assert.Null(limits.GetByObjectId("1001"));

                var tasks = new PushDiscountTaskInfoRepository(db.Factory);
                tasks.Save(new PushDiscountTaskInfo { OrderGuid = order, DiscountAmount = 1.5m });
                tasks.Save(new PushDiscountTaskInfo { OrderGuid = "{ORDER-2}", DiscountAmount = 2.5m });
                var first = tasks.GetNext(0);
                Assert.Equal(2.5m, tasks.GetNext(first.Id + 1).DiscountAmount);
                tasks.RemoveByOrderGuid("{order-1}");
                Assert.Equal("{ORDER-2}", tasks.GetAll().Single().OrderGuid);
            }
        }
    }
}
