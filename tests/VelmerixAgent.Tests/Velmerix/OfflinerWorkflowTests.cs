namespace VelmerixAgent.Tests.Velmerix
{
    using System;
    using System.Linq;
    using Agents.DomainSpecificTypes;
    using Agents.Pos.Core;
    using Agents.Pos.Core.Dal.Repositories;
    using Agents.Pos.Velmerix.Bll;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Pos.Api.v2.Contracts;
    using Xunit;
    using static VelmerixCore;

    /// <summary>Offliner mode (AllowLocalPayments): orders are kept in velmerix.db; offline the synced guests check in and pay with bonuses.</summary>
    [Collection("VelmerixCore")]
    public sealed class OfflinerWorkflowTests : IClassFixture<OfflinerCore>
    {
        private readonly OfflinerCore core;

        public OfflinerWorkflowTests(OfflinerCore core) => this.core = core;

        [Fact]
        public void Offliner_Online_CheckinPayClose_GoToTheBackend_AndTheOrderIsKeptLocally()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("101", 400m), ("202", 200m));
            var before = Backend.BonusBalance("1000002");
            var checkin = core.Do(w.Checkin, CheckinArgs.BySearch("1000002", UserSearchScope.Card, order, NoLimits));
            Assert.Equal(("Анна Смирнова", 300m), (checkin.UserData.FullName, checkin.PaymentLimits.Single(l => l.WalletCode == "bonus").MaxSum));
            Assert.Equal(checkin.UserData.GuestId, new OrderRepository(core.Core.DbContextFactory).GetOrNull(order.Id).Guest.Id);
            core.Do(w.Reset, new ResetArgs { OrderId = order.Id });
            Assert.Null(new OrderRepository(core.Core.DbContextFactory).GetOrNull(order.Id).Guest);
            core.Do(w.Checkin, CheckinArgs.BySearch("1000002", UserSearchScope.Card, order, NoLimits));

            core.Do(w.Pay, new PayArgs(order.Id, Guid.NewGuid(), Bonus(100m), null));
            Assert.Contains("Оплачено бонусами: 100.00", core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 500m)).ChequeFooter);
            Assert.Equal(before - 100m + 25m, Backend.BonusBalance("1000002"));
            Assert.NotNull(new OrderRepository(core.Core.DbContextFactory).GetOrNull(order.Id).CloseTime);
        }

        [Fact]
        public void Offliner_AbortOfAKnownOrder_ReachesTheBackend()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("101", 100m));
            core.Do(w.Checkin, CheckinArgs.BySearch("1000002", UserSearchScope.Card, order, NoLimits));
            core.Do(w.Abort, order.Id);
            WaitFor(() => (bool)Backend.OrderState(order.Id)["aborted"]);
        }

        [Fact]
        public void Offliner_Offline_SyncedGuestsCheckInAndPayWithinTheLocalLimits_ThenTheQueueCarriesItAll()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("101", 400m), ("202", 200m));
            var before = Backend.BonusBalance("1000001");
            core.SetOnline(false);
            try
            {
                Assert.Equal(before, core.Do(w.GetUserInfo, new UserSearchRequest("1000001", UserSearchScope.Card, false)).UserData.Balances.Single().Balance);
                Assert.Throws<ServiceUnavailableException>(() => core.Do(w.Checkin, CheckinArgs.BySearch("5550001", UserSearchScope.Card, NewOrder(("101", 100m)), NoLimits)));
                Assert.Throws<ServiceUnavailableException>(() => core.Do(w.Checkin, CheckinArgs.ByToken("QR0000000001", NewOrder(("101", 100m)), NoLimits)));

                // r_keeper's check-in searches by PaymentSystems; offline it must reach a local search
                var checkin = core.Do(w.Checkin, CheckinArgs.BySearch("1000001", UserSearchScope.PaymentSystems, order, NoLimits));
                Assert.Equal(("Иван Петров", 300m), (checkin.UserData.FullName, checkin.PaymentLimits.Single().MaxSum));
                var card = new[] { new WalletPayment { WalletCode = "paymentCard", Sum = 10m } };
                Assert.Throws<BusinessException>(() => core.Do(w.Pay, new PayArgs(order.Id, Guid.NewGuid(), card, null)));
                Assert.Throws<BusinessException>(() => core.Do(w.Pay, new PayArgs(order.Id, Guid.NewGuid(), Bonus(300.01m), null)));
                var transaction = Guid.NewGuid();
                core.Do(w.Pay, new PayArgs(order.Id, transaction, Bonus(200m), null));
                Assert.Throws<BusinessException>(() => core.Do(w.Pay, new PayArgs(order.Id, Guid.NewGuid(), Bonus(50m), null)));
                core.Do(w.CancelPay, new CancelPayArgs(order.Id, transaction));
                core.Do(w.Pay, new PayArgs(order.Id, Guid.NewGuid(), Bonus(300m), null));
                Assert.StartsWith("1234#", Promocode(core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 300m)).ChequeFooter));

                var poor = NewOrder(("101", 100m));
                Assert.Equal("Олег Сидоров", core.Do(w.Checkin, CheckinArgs.BySearch("+79265550000", UserSearchScope.Phone, poor, NoLimits)).UserData.FullName);
                Assert.Throws<BusinessException>(() => core.Do(w.Pay, new PayArgs(poor.Id, Guid.NewGuid(), Bonus(1m), null)));
                Assert.Null(Backend.OrderState(order.Id));
            }
            finally
            {
                core.SetOnline(true);
            }

            WaitFor(() => (bool?)Backend.OrderState(order.Id)?["closed"] == true);
            var state = Backend.OrderState(order.Id);
            Assert.Equal("3f0a6c1e-0001-4c6b-9a57-000000000001", (string)state["guestId"]);
            Assert.Equal(new[] { "offline:200:True", "offline:300:False" }, state["payments"].Select(p => $"{p["source"]}:{(decimal)p["wallets"][0]["sum"]:0}:{p["cancelled"]}"));
            Assert.Equal(before - 300m + 15m, Backend.BonusBalance("1000001"));
        }

        [Fact]
        public void Offliner_AnonymousOrderWithoutTable_IsServedLocally_AndItsPromocodeRegistersTheCheque()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("202", 400m));
            order.TableNumber = "0";
            var footer = core.Do(w.UpdateOrder, new OrderAndLimits(order, NoLimits)).ChequeFooter;
            var code = Promocode(footer);
            Assert.StartsWith("Зарегистрируйте чек в приложении:", footer);
            Assert.Equal(code, Promocode(core.Do(w.Precheque, new OrderAndLimits(order, NoLimits)).ChequeFooter));
            Assert.Equal(code, Promocode(core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 400m)).ChequeFooter));

            WaitFor(() => (bool?)Backend.OrderState(order.Id)?["closed"] == true);
            Assert.Equal(code, (string)Backend.OrderState(order.Id)["promocode"]);
            Assert.Equal(20m, Backend.RegisterCheque(code, "1000002"));
        }
    }
}
