using System;
using System.Linq;
using System.Xml.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Dal.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Xunit;
using static VelmerixAgent.Tests.RkBll.RkEnvironment;

namespace VelmerixAgent.Tests.RkBll
{
    /// <summary>The rules the FarCards jobs rest on, through RkAppDaemon's wiring.</summary>
    [Collection("RkDaemon")]
    public class RkRulesTests
    {
        [Fact]
        public void ChModeDispatch_ModesWithoutLoyaltyWork_AnswerByTheirRule()
        {
            using (var env = new RkEnvironment())
            {
                var card = env.FindCard(Card1);
                foreach (var mode in new[] { 2, 3, 4, 6, 8, 9, 11, 13 })
                {
                    var resp = env.CardInfo(card, env.Cheque(mode, Order1));
                    Assert.Equal(0, resp.Result);
                    Assert.Equal(0, resp.OutKind);
                    Assert.Equal(mode == 13 ? 1 : 0, resp.CardInfo.CardBlocked);
                }

                Assert.Equal(nameof(InvalidOperationException), env.CardInfo(card, env.Cheque(12, Order1)).SolvonorException.ExceptionClass);
                foreach (var mode in new[] { 0, 5, 7, 13 })
                {
                    var resp = env.Transactions(env.Cheque(mode, Order1));
                    Assert.Equal(1, resp.Result);
                    Assert.Equal(nameof(NotSupportedException), resp.SolvonorException.ExceptionClass);
                }

                Assert.Null(env.Orders.GetByGuid(Order1));
            }
        }

        [Fact]
        public void OrderEditing_MagicCodeCustomer_AppliesActionAndQueuesDiscountPush()
        {
            using (var env = new RkEnvironment())
            {
                var resp = env.CardInfo(env.FindCard("{\"MC\":\"VESNA\"}"), env.Cheque(5, Order1));

                Assert.Equal(0, resp.Result);
                Assert.Equal("неизвестный", resp.CardInfo.CardHolder);
                Assert.Equal(105m, new PushDiscountTaskInfoRepository(env.RkDb).GetAll().Single(t => t.OrderGuid == Order1).DiscountAmount);
                Assert.Empty(env.Customers.GetListByOrderGuid(Order1));
            }
        }

        [Fact]
        public void OrderEditing_ExternalPaymentCard_BindsTheCardToTheOrder_WhenPushPaymentsByFpa()
        {
            using (var env = new RkEnvironment(pushPaymentsByFpa: true))
            {
                var card = env.FindCard(Guid.NewGuid().ToString("B"));

                var resp = env.CardInfo(card, env.Cheque(5, Order1));

                Assert.Equal(0, resp.Result);
                Assert.Equal(Order1, env.Customers.GetByCardNumber(card).OrderGuid);
            }
        }

        [Fact]
        public void PriceLimitsAndBonusAsDiscount_LimitTheBonusOfferedAsDiscount_AndPayItAsBonus()
        {
            using (var env = new RkEnvironment())
            {
                var card = env.FindCard("1000002");

                var resp = env.CardInfo(card, env.Cheque(5, Order1));

                // borscht 700 + steak 1290 over its low limit 900 + lemonade 360 = 1450, half of it by bonuses, as a discount (FF currency CalcAsDiscount)
                Assert.Equal(env.Settings.BonusAsDiscount.DiscountForBonusFastFood.Code, resp.CardInfo.DiscountNumber);
                Assert.Equal(72500, resp.CardInfo.DiscountLimitAmount);
                Assert.Equal(0, resp.CardInfo.PaymentAmount);

                var sale = env.Transactions(env.Cheque(1, Order1, o => new XElement("CHECKDISCOUNTS",
                    new XElement("DISCOUNT", new XAttribute("id", env.Settings.BonusAsDiscount.DiscountForBonusFastFood.Guid.ToString("B").ToUpperInvariant()),
                        new XAttribute("sum", "-200.00")))));
                Assert.Equal(0, sale.Result);
                var backend = env.Backend.OrderState(Guid.Parse(Order1));
                Assert.Equal(200m, backend["payments"].Single()["wallets"].Single(w => (string)w["walletCode"] == "bonus").Value<decimal>("sum"));
                Assert.Equal(1250.50m - 200m + (decimal)backend["accrued"], env.Backend.BonusBalance("1000002"));
            }
        }

        [Fact]
        public void MultiFr_BillBindsPositionsToFiscalRegistrars_SaleClosesAfterLastCheque()
        {
            using (var env = new RkEnvironment(multiFr: true))
            {
                env.Backend.RequestCheckin(Card1, "tableService");
                Assert.Equal("Иван Петров", env.CardInfo(-111111111111111118L, env.Cheque(5, Order1)).CardInfo.CardHolder);

                var bill = env.Transactions(env.Cheque(6, Order1));
                Assert.Equal(0, bill.Result);
                var positions = new OrderPositionInfoRepository(env.RkDb).GetByOrderGuid(Order1);
                string Fr(string code) => positions.Single(p => p.ProductCode == code).FrGuid;
                Assert.Equal(env.Settings.Rkeeper.FiscalCalcCurrencyGuid1, Guid.Parse(Fr("102")));
                Assert.Equal(env.Settings.Rkeeper.FiscalCalcCurrencyGuid2, Guid.Parse(Fr("201")));
                Assert.Equal(ChequeStateEnum.PrechequeComplete, env.Orders.GetByGuid(Order1).State);

                var sale = env.Transactions(env.Cheque(1, Order1));
                Assert.Equal(0, sale.Result);
                Assert.Equal("Гость: Иван Петров", sale.TRResponse.PrintDocument.DocumentData.Text00);
                Assert.True((bool)env.Backend.OrderState(Guid.Parse(Order1))["closed"]);
            }
        }

        [Fact]
        public void Notifications_Direct_AppPaymentBecomesPrepay()
        {
            using (var env = new RkEnvironment(tune: s =>
            {
                s.Solvonor.PassAllBillsXmlData = false;
                s.Plugin.NotificationInterval = TimeSpan.FromMilliseconds(300);
            }))
            {
                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order1));

                env.Backend.PayFromApp(Guid.Parse(Order1), Card1, 300m);

                WaitFor(() => env.RKeeper.FindOrder(Order1).Elements("Session").Elements("Prepay").Any(), "the prepay");
                var prepay = env.RKeeper.FindOrder(Order1).Elements("Session").Elements("Prepay").Single();
                Assert.Equal(env.Settings.TsMode.PaymentCardCurrency.Guid, Guid.Parse((string)prepay.Attribute("guid")));
                Assert.Equal(30000, (int)prepay.Attribute("amount"));
            }
        }

        [Fact]
        public void Notifications_MultiFr_AppPaymentBecomesPrepaysPerRegistrar_AndAutoCloses()
        {
            using (var env = new RkEnvironment(multiFr: true, tune: s => s.Plugin.NotificationInterval = TimeSpan.FromMilliseconds(300)))
            {
                env.Backend.RequestCheckin(Card1, "tableService");
                env.CardInfo(-111111111111111118L, env.Cheque(5, Order1));
                env.Transactions(env.Cheque(6, Order1));

                env.Backend.PayFromApp(Guid.Parse(Order1), Card1, autoClose: true);

                WaitFor(() => (string)env.RKeeper.FindOrder(Order1).Attribute("finished") == "true", "the order closed in r_keeper");
                var payments = new PaymentInfoRepository(env.RkDb).GetByOrderGuid(Order1);
                Assert.Equal(2, payments.Count);
                Assert.Equal(ChequeStateEnum.PayComplete, env.Orders.GetByGuid(Order1).State);
            }
        }

        [Fact]
        public void Notifications_OrderPaidAtTheCashDesk_OnlyMarksItPaid()
        {
            using (var env = new RkEnvironment(tune: s => s.Plugin.NotificationInterval = TimeSpan.FromMilliseconds(300)))
            {
                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order1));
                env.Transactions(env.Cheque(6, Order1));
                var sum = (int)env.RKeeper.FindOrder(Order1).Attribute("unpaidSum");
                using (var http = new System.Net.WebClient())
                {
                    http.UploadString(env.RKeeper.BaseUri + "/xitransport", new XElement("RK7Query", new XElement("RK7CMD", new XAttribute("CMD", "PayOrder"),
                        new XElement("Order", new XAttribute("guid", Order1)), new XElement("Station", new XAttribute("code", 1)),
                        new XElement("Cashier", new XAttribute("code", 1)), new XElement("Payment", new XAttribute("code", 3), new XAttribute("amount", sum)))).ToString());
                }

                env.Backend.PayFromApp(Guid.Parse(Order1), Card1, 100m);

                WaitFor(() => env.Orders.GetByGuid(Order1).State == ChequeStateEnum.PayComplete, "the order marked paid");
                Assert.Empty(env.RKeeper.FindOrder(Order1).Elements("Session").Elements("Prepay"));
            }
        }
    }
}
