using System;
using System.Linq;
using System.Xml.Linq;
using Agents.Pos.Velmerix.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Dal.Repositories;
using Xunit;
using static VelmerixAgent.Tests.RkBll.RkEnvironment;

namespace VelmerixAgent.Tests.RkBll
{
    /// <summary>The r_keeper-side jobs through the scheduler RkAppBuilder registers.</summary>
    [Collection("RkDaemon")]
    public class RkJobsTests
    {
        private static readonly TimeSpan Often = TimeSpan.FromMilliseconds(300);

        private static XElement Prepay(XElement order, Guid currency) =>
            order.Elements("Session").Elements("Prepay").SingleOrDefault(p => Guid.Parse((string)p.Attribute("guid")) == currency && (string)p.Attribute("deleted") != "true");

        [Fact]
        public void Notifications_AppPaymentBecomesPrepay_AndAutoClosesOrder_ThenTheSaleClosesIt()
        {
            using (var env = new RkEnvironment(tune: s => s.Plugin.NotificationInterval = Often))
            {
                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order2));
                env.Transactions(env.Cheque(6, Order2));
                var due = (decimal)env.Backend.OrderState(Guid.Parse(Order2))["due"];
                Assert.Equal(950m - 75m, due); // the actions' discounts (cappuccino, dessert) are not due

                env.Backend.PayFromApp(Guid.Parse(Order2), Card1, autoClose: true);

                WaitFor(() => (string)env.RKeeper.FindOrder(Order2).Attribute("finished") == "true", "the order closed in r_keeper");
                var prepay = Prepay(env.RKeeper.FindOrder(Order2), env.Settings.TsMode.PaymentCardCurrency.Guid);
                Assert.Equal(due * 100m, (int)prepay.Attribute("amount"));
                Assert.Equal(ChequeStateEnum.PayComplete, env.Orders.GetByGuid(Order2).State);

                // r_keeper's closing transaction lists the prepay: it confirms the app payment
                var sale = env.Transactions(env.Cheque(1, Order2, o => Payment(env.Settings.TsMode.PaymentCardCurrency.Guid, due)));
                Assert.Equal(0, sale.Result);
                Assert.Equal("Гость: Иван Петров", sale.TRResponse.PrintDocument.DocumentData.Text00);
                Assert.True((bool)env.Backend.OrderState(Guid.Parse(Order2))["closed"]);
            }
        }

        [Fact]
        public void PriceLimitsSync_StoresLowLimitsOfThePriceType()
        {
            using (var env = new RkEnvironment())
            {
                var limits = new PriceLimitsRepository(env.RkDb);
                Assert.Equal(900m, limits.GetByGuid("{9E1C5A10-0000-4000-8000-000000002102}").MinPrice);
                Assert.Equal(250m, limits.GetByGuid("{9E1C5A10-0000-4000-8000-000000002104}").MinPrice);
                Assert.Null(limits.GetByGuid("{9E1C5A10-0000-4000-8000-000000002201}"));
                Assert.Equal("5", new SettingsRepository(env.RkDb).GetByName("PriceLimitsVersion").SettingValue);
            }
        }

        [Fact]
        public void RefreshTerminalInfo_FromSystemInfo()
        {
            using (var env = new RkEnvironment(tune: s => s.Plugin.RefreshTerminalInfoInterval = Often))
            {
                VelmeRixCommon.TerminalInfo = TerminalInfo.Default;

                WaitFor(() => VelmeRixCommon.TerminalInfo.RestaurantId == "777", "the terminal info refreshed");
                Assert.Equal("7.6.5.230", VelmeRixCommon.TerminalInfo.ProductVersion);
            }
        }

        [Fact]
        public void PushLoyaltyDiscount_AnonymousActionsDiscountBecomesPrepay()
        {
            using (var env = new RkEnvironment(tune: s => s.Plugin.PushDiscountTasksInterval = Often))
            {
                var resp = env.CardInfo(env.FindCard("{\"aMA\":true}"), env.Cheque(5, Order2));
                Assert.Equal("Анонимные акции", resp.CardInfo.CardHolder);

                WaitFor(() => Prepay(env.RKeeper.FindOrder(Order2), env.Settings.TsMode.DiscountCurrency.Guid) != null, "the discount prepay");
                Assert.Equal(4400, (int)Prepay(env.RKeeper.FindOrder(Order2), env.Settings.TsMode.DiscountCurrency.Guid).Attribute("amount"));
                WaitFor(() => !new PushDiscountTaskInfoRepository(env.RkDb).GetAll().Any(), "the task done");
            }
        }
    }
}
