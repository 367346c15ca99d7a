namespace VelmerixAgent.Tests.Velmerix
{
    using System;
    using System.Linq;
    using Agents.DomainSpecificTypes;
    using Agents.Pos.Velmerix.Bll;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Xunit;
    using static VelmerixCore;

    /// <summary>Fast anonymous mode (PreferFastAnonymous): an order goes to the backend synchronously only once a guest is checked in.</summary>
    [Collection("VelmerixCore")]
    public sealed class FastWorkflowTests : IClassFixture<FastCore>
    {
        private readonly FastCore core;

        public FastWorkflowTests(FastCore core) => this.core = core;

        [Fact]
        public void Fast_AnonymousOrderIsServedLocally_UntilAGuestChecksIn()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("104", 250m));
            var footer = core.Do(w.UpdateOrder, new OrderAndLimits(order, NoLimits)).ChequeFooter;
            var code = Promocode(footer);
            Assert.StartsWith("Зарегистрируйте чек в приложении:", footer);
            Assert.Equal(code, Promocode(core.Do(w.Precheque, new OrderAndLimits(order, NoLimits)).ChequeFooter));
            Assert.Null(core.Do(w.GetUserBindedToOrder, order.Id));
            Assert.Empty(core.Do(w.GetLoyaltyResult, order.Id).ProgramResults);
            WaitFor(() => (string)Backend.OrderState(order.Id)?["promocode"] == code);

            var checkin = core.Do(w.Checkin, CheckinArgs.BySearch("+79161234567", UserSearchScope.Phone, order, NoLimits));
            Assert.Equal("Иван Петров", checkin.UserData.FullName);
            Assert.Equal(25m, Discount(checkin.LoyaltyResult));
            Assert.Equal(checkin.UserData.GuestId, core.Do(w.GetUserBindedToOrder, order.Id).GuestId);
            Assert.StartsWith("Гость: Иван Петров", core.Do(w.Precheque, new OrderAndLimits(order, NoLimits)).ChequeFooter);
            Assert.Contains("Начислено бонусов: 12.50", core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 250m)).ChequeFooter);
            Assert.True((bool)Backend.OrderState(order.Id)["closed"]);
        }

        [Fact]
        public void Fast_AppPaymentNotification_RegistersTheCheckin_OfflineFooterFallsBack()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("201", 300m));
            core.Do(w.UpdateOrder, new OrderAndLimits(order, NoLimits));
            WaitFor(() => Backend.OrderState(order.Id) != null);
            Assert.Empty(core.Do(w.GetNotifications, new[] { order.Id }));

            Backend.PayFromApp(order.Id, "1000001", 300m);
            WaitFor(() => core.Do(w.GetNotifications, new[] { order.Id }).Length == 1);
            Assert.Equal(("paymentCard", 300m), core.Do(w.GetPayments, order.Id).payments.Select(p => (p.WalletCode, p.Sum)).Single());
            Assert.Equal("Иван Петров", core.Do(w.GetUserBindedToOrder, order.Id).FullName);

            core.SetOnline(false);
            try
            {
                Assert.Throws<ServiceUnavailableException>(() => core.Do(w.Checkin, CheckinArgs.BySearch("1000002", UserSearchScope.Card, NewOrder(("202", 100m)), NoLimits)));
                var offline = core.Do(w.Precheque, new OrderAndLimits(order, NoLimits)).ChequeFooter;
                Assert.StartsWith("Нет связи с сервером.", offline);
                Assert.StartsWith("1234#", Promocode(offline));
            }
            finally
            {
                core.SetOnline(true);
            }

            Assert.Contains("Начислено бонусов: 15.00", core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 300m)).ChequeFooter);
        }
    }
}
