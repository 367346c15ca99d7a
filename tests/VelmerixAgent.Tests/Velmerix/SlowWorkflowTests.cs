namespace VelmerixAgent.Tests.Velmerix
{
    using System;
    using System.Linq;
    using Agents.DomainSpecificTypes;
    using Agents.Pos.ApiV2.ApiClient.Subrequests;
    using Agents.Pos.Velmerix.Bll;
    using Agents.Pos.Velmerix.Bll.Operations.DTO;
    using Pos.Api.v2.Contracts;
    using Pos.Api.v2.Contracts.Notifications;
    using Newtonsoft.Json.Linq;
    using Xunit;
    using static VelmerixCore;

    /// <summary>Slow mode (neither local payments nor fast anonymous): every operation asks the backend.</summary>
    [Collection("VelmerixCore")]
    public sealed class SlowWorkflowTests : IClassFixture<SlowCore>
    {
        private readonly SlowCore core;

        public SlowWorkflowTests(SlowCore core) => this.core = core;

        [Fact]
        public void Slow_CheckinPrechequePayCloseRefund_Online()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("101", 400m), ("202", 200m));
            var before = Backend.BonusBalance("1000001");

            var checkin = core.Do(w.Checkin, CheckinArgs.BySearch("1000001", UserSearchScope.Card, order, NoLimits));
            Assert.Equal("Иван Петров", checkin.UserData.FullName);
            Assert.Equal(before, checkin.UserData.Balances.Single().Balance);
            Assert.Equal(300m, checkin.PaymentLimits.Single(l => l.WalletCode == "bonus").MaxSum);
            Assert.Equal(checkin.UserData.GuestId, (Guid)Backend.OrderState(order.Id)["guestId"]);

            var bill = core.Do(w.Precheque, new OrderAndLimits(order, NoLimits));
            Assert.Contains("Начислено бонусов: 30.00", bill.ChequeFooter);

            var transaction = Guid.NewGuid();
            core.Do(w.Pay, new PayArgs(order.Id, transaction, Bonus(100m), null));
            Assert.Equal(before - 100m, Backend.BonusBalance("1000001"));
            Assert.Equal(100m, core.Do(w.GetPayments, order.Id).payments.Single().Sum);
            Assert.Equal(checkin.UserData.GuestId, core.Do(w.GetUserBindedToOrder, order.Id).GuestId);

            var close = core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 500m));
            Assert.Contains("Оплачено бонусами: 100.00", close.ChequeFooter);
            Assert.True((bool)Backend.OrderState(order.Id)["closed"]);
            Assert.Equal(before - 100m + 25m, Backend.BonusBalance("1000001"));

            var refund = core.Do(w.Refund, new RefundArg(order.Id, Guid.NewGuid(), new[] { new WalletRefund { WalletCode = "bonus", Sum = 100m } }, new CancelledOrderItem[0]));
            Assert.NotEmpty(refund.ChequeFooter);
            Assert.Equal(before + 25m, Backend.BonusBalance("1000001"));
        }

        [Fact]
        public void Slow_Offline_NoCheckin_OrderAndCloseQueuedWithALocalPromocodeFooter()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("202", 300m));
            core.SetOnline(false);
            string code;
            try
            {
                Assert.Throws<ServiceUnavailableException>(() => core.Do(w.Checkin, CheckinArgs.BySearch("1000002", UserSearchScope.Card, order, NoLimits)));
                var update = core.Do(w.UpdateOrder, new OrderAndLimits(order, NoLimits));
                code = Promocode(update.ChequeFooter);
                Assert.StartsWith("1234#", code);
                Assert.Equal(new[] { "Нет связи с сервером. Зарегистрируйте", "чек в приложении: " + code, "https://loyalty.example/code/" + code.Replace('#', '-'),
                    "<qrcode>https://loyalty.example/code/" + code.Replace('#', '-') + "</qrcode>" }, update.ChequeFooter.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
                Assert.Equal(update.ChequeFooter, core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 300m)).ChequeFooter);
                Assert.Null(Backend.OrderState(order.Id));
            }
            finally
            {
                core.SetOnline(true);
            }

            WaitFor(() => (bool?)Backend.OrderState(order.Id)?["closed"] == true);
            var state = Backend.OrderState(order.Id);
            Assert.Equal((code, 300m), ((string)state["promocode"], (decimal)state["sumForBonuses"]));
        }

        [Fact]
        public void CheckinAndPrecheque_RefuseInvalidOrders_WithTheResourceMessages()
        {
            var w = core.Core.Workflow;
            var old = NewOrder(("101", 100m));
            old.OpenTime = DateTimeOffset.Now.AddDays(-15);
            Assert.Equal("Время открытия должно быть заполнено", Assert.Throws<ArgumentException>(() => core.Do(w.Checkin, CheckinArgs.BySearch("1000001", UserSearchScope.Card, old, NoLimits))).Message);
            Assert.StartsWith("Несоответствие кодов", Assert.Throws<ArgumentException>(() => core.Do(w.Precheque, new OrderAndLimits(NewOrder(), NoLimits))).Message);
            Assert.Contains("Сумма Order.Sum", Assert.Throws<ArgumentOutOfRangeException>(() => core.Do(w.UpdateOrder, new OrderAndLimits(NewOrder(("101", 10.005m)), NoLimits))).Message);
            Assert.Null(core.Do(w.Checkin, CheckinArgs.ByExternalCheckin(NewOrder(("101", 100m)))));
        }

        [Fact]
        public void Slow_CheckinByAppRequestToken_MagicCodes_GuestInfo_AndCardBinding()
        {
            var w = core.Core.Workflow;
            var token = Backend.RequestCheckin("+79031112233", "tableService");
            var request = core.Do(w.GetCheckinRequests, PosMode.TableService).CheckinRequests.Single(r => r.UserToken == token);
            var order = NewOrder(("101", 200m), ("103", 100m));
            Assert.Equal("Анна Смирнова", core.Do(w.Checkin, CheckinArgs.ByToken(request.UserToken, order, NoLimits)).UserData.FullName);
            Assert.DoesNotContain(core.Do(w.GetCheckinRequests, PosMode.TableService).CheckinRequests, r => r.UserToken == token);
            Assert.Equal(0m, Discount(core.Do(w.GetLoyaltyResult, order.Id)));
            Assert.Equal(45m, Discount(core.Do(w.UpdateOrderWithMagicCodes, new UpdateOrderWithMagicCodesArgs(order, NoLimits, new[] { "VESNA" })).LoyaltyResult));

            var second = NewOrder(("103", 100m));
            var magic = core.Do(w.CheckinWithMagicCodes, CheckinWithMagicCodesArgs.BySearch("+79161234567", UserSearchScope.Phone, second, NoLimits, new[] { "VESNA" }));
            Assert.Equal(("Иван Петров", 15m), (magic.UserData.FullName, Discount(magic.LoyaltyResult)));
            Assert.Throws<Agents.Pos.ApiV2.ApiClient.Exceptions.ServerBusinessHttpException>(() =>
                core.Do(w.UpdateOrderWithMagicCodes, new UpdateOrderWithMagicCodesArgs(second, NoLimits, new[] { "WINTER" })));

            var info = core.Do(w.GetUserInfo, new UserSearchRequest("+79161234567", UserSearchScope.Phone, true));
            Assert.Equal("Иван Петров", info.UserData.FullName);
            Assert.EndsWith(info.UserData.GuestId.ToString(), info.UserLoyaltyInfo.Url);

            core.Do(w.BindCardToPhone, new CardAndPhone("2000009", "+7 926 555-00-00"));
            core.Do(w.ActivateUserBinding, Backend.ActivationCodeFor("+79265550000"));
            Assert.Equal("Олег Сидоров", core.Do(w.GetUserInfo, new UserSearchRequest("2000009", UserSearchScope.Card, false)).UserData.FullName);
        }

        [Fact]
        public void Slow_CancelPay_Reset_ResetClosed_Abort_AreQueuedToTheBackend()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("202", 300m));
            core.Do(w.Checkin, CheckinArgs.BySearch("1000002", UserSearchScope.Card, order, NoLimits));
            var before = Backend.BonusBalance("1000002");
            var transaction = Guid.NewGuid();
            core.Do(w.Pay, new PayArgs(order.Id, transaction, Bonus(50m), null));
            Assert.Equal(before - 50m, Backend.BonusBalance("1000002"));

            core.Do(w.CancelPay, new CancelPayArgs(order.Id, transaction));
            core.Do(w.Reset, new ResetArgs { OrderId = order.Id, ResetPrechequeTime = true });
            WaitFor(() => Backend.BonusBalance("1000002") == before && Backend.OrderState(order.Id)["guestId"].Type == JTokenType.Null);

            core.Do(w.CloseOrder, new CloseOrderArgs(order.Id, 300m));
            core.Do(w.ResetClosed, order.Id);
            WaitFor(() => !(bool)Backend.OrderState(order.Id)["closed"]);
            core.Do(w.Abort, order.Id);
            WaitFor(() => (bool)Backend.OrderState(order.Id)["aborted"]);
        }

        [Fact]
        public void Slow_AppPaymentsAndNotificationsComeFromTheBackend_ForeignEventsGoToIt()
        {
            var w = core.Core.Workflow;
            var order = NewOrder(("202", 300m));
            var from = DateTime.UtcNow.AddSeconds(-1);
            core.Do(w.Precheque, new OrderAndLimits(order, NoLimits));
            Backend.PayFromApp(order.Id, "1000001", 120m);
            Assert.Equal(("paymentCard", 120m), core.Do(w.GetPayments, order.Id).payments.Select(p => (p.WalletCode, p.Sum)).Single());
            Assert.Equal(order.Id, core.Do(w.GetFromNotifications, from).Notifications.Single(n => n.OrderId == order.Id).OrderId);
            core.Do(w.SimpleCloseOrder, order.Id);
            Assert.True((bool)Backend.OrderState(order.Id)["closed"]);

            var stamp = DateTimeOffset.Now.ToString("o");
            core.Do(w.SaveForeignEvents, new[]
            {
                new ForeignPosEvent { EventType = "PrintCheque", EventScope = "Cash", EventSource = "Farcards", TimeStamp = stamp, Message = order.Id.ToString() },
                new ForeignPosEvent { EventType = "Notifications", EventScope = "Cash", EventSource = "Farcards", TimeStamp = stamp, Message = order.Id.ToString() },
            });
            WaitFor(() => Backend.PosEvents().Any(e => (string)e["eventType"] == "PrintCheque" && ((string)e["message"])?.Contains(order.Id.ToString()) == true));
            Assert.DoesNotContain(Backend.PosEvents(), e => (string)e["eventType"] == "Notifications");
        }
    }
}
