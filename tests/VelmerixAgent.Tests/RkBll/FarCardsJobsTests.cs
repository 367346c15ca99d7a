using System;
using System.Linq;
using System.Xml.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using Xunit;
using static VelmerixAgent.Tests.RkBll.RkEnvironment;

namespace VelmerixAgent.Tests.RkBll
{
    /// <summary>r_keeper's FarCards requests through FarCardsController as RkAppDaemon wires it.</summary>
    [Collection("RkDaemon")]
    public class FarCardsJobsTests
    {
        [Fact]
        public void GetCardInfoEx_NotCheckWithoutOrder_AnswersGuestAndBalance()
        {
            using (var env = new RkEnvironment())
            {
                var resp = env.CardInfo(env.FindCard(Phone), env.Cheque(0));

                Assert.Equal(0, resp.Result);
                Assert.Equal(0, resp.CardInfo.CardBlocked);
                Assert.Equal("Иван Петров", resp.CardInfo.CardHolder);
                Assert.Equal("Баланс: 500.00 бонусов", resp.CardInfo.CashTerminalInfo);
            }
        }

        [Fact]
        public void GetCardInfoEx_OrderEditing_ChecksGuestIntoOrder()
        {
            using (var env = new RkEnvironment())
            {
                var resp = env.CardInfo(env.FindCard(Phone), env.Cheque(5, Order2));

                Assert.Equal(0, resp.Result);
                Assert.Equal(3, resp.OutKind);
                Assert.Equal("Иван Петров", resp.CardInfo.CardHolder);
                Assert.Equal(1, resp.CouponContent.ModifyOrder.DeleteInterfaceDiscount);
                Assert.Equal(ChequeStateEnum.CheckinComplete, env.Orders.GetByGuid(Order2).State);
                Assert.Equal("3f0a6c1e-0001-4c6b-9a57-000000000001", (string)env.Backend.OrderState(Guid.Parse(Order2))["guestId"]);
            }
        }

        [Fact]
        public void CommandCards_ListCheckinRequests_PickGuest_UpdateOrder()
        {
            using (var env = new RkEnvironment())
            {
                for (var lookup = 0; lookup < 2; lookup++)
                {
                    env.CardInfo(env.FindCard(Phone), env.Cheque(0)); // each lookup stores the guest's hash on a row of its own
                }

                env.Backend.RequestCheckin(Phone, "tableService");
                env.Backend.RequestCheckin("+79031112233", "tableService");

                var list = env.CardInfo(-111111111111111118L, env.Cheque(5, Order1));
                var idents = list.CouponList.IdentGroups.Single().Items;
                Assert.Equal(2, idents.Count);
                var ivan = idents.Single(i => i.PrintName.StartsWith("Иван"));

                var picked = env.CardInfo(long.Parse(ivan.Code), env.Cheque(5, Order1));
                Assert.Equal("Иван Петров", picked.CardInfo.CardHolder);

                var updated = env.CardInfo(-111111111111111119L, env.Cheque(5, Order1));
                Assert.Equal(3, updated.OutKind);
                Assert.Equal(picked.CouponContent.OverrideInfo.Code, updated.CouponContent.OverrideInfo.Code);
            }
        }

        [Fact]
        public void GetCardInfoEx_OrderCalcAndAfterTransaction()
        {
            using (var env = new RkEnvironment())
            {
                var card = env.FindCard(Card1);
                env.CardInfo(card, env.Cheque(5, Order2));

                var calc = env.CardInfo(card, env.Cheque(7, Order2));
                Assert.Equal("Иван Петров", calc.CardInfo.CardHolder);
                Assert.Equal("Баланс: 500.00 бонусов", calc.CardInfo.CashTerminalInfo);

                var after = env.CardInfo(card, env.Cheque(10, Order2));
                Assert.Equal(1, after.CardInfo.CardBlocked);
                Assert.Null(env.Customers.GetByCardNumber(card));
            }
        }

        [Fact]
        public void TransactionsEx_Sale_PaysBonusesClosesAndPrintsFooter()
        {
            using (var env = new RkEnvironment())
            {
                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order2));

                var resp = env.Transactions(env.Cheque(1, Order2, o => Payment(env.Settings.TsMode.BonusCurrency.Guid, 100m)));

                Assert.Equal(0, resp.Result);
                Assert.Equal(61, resp.TRResponse.PrintDocument.Code);
                Assert.Equal("Гость: Иван Петров", resp.TRResponse.PrintDocument.DocumentData.Text00);
                Assert.Equal(ChequeStateEnum.CloseComplete, env.Orders.GetByGuid(Order2).State);
                var backend = env.Backend.OrderState(Guid.Parse(Order2));
                Assert.True((bool)backend["closed"]);
                Assert.Equal(500m - 100m + (decimal)backend["accrued"], env.Backend.BonusBalance(Phone));
            }
        }

        [Fact]
        public void TransactionsEx_OrderBill_PrechequeFooter()
        {
            using (var env = new RkEnvironment())
            {
                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order1));

                var resp = env.Transactions(env.Cheque(6, Order1));

                Assert.Equal(0, resp.Result);
                Assert.Equal("Гость: Иван Петров", resp.TRResponse.PrintDocument.DocumentData.Text00);
                Assert.Equal(ChequeStateEnum.PrechequeComplete, env.Orders.GetByGuid(Order1).State);
                Assert.NotNull(env.Backend.OrderState(Guid.Parse(Order1))["prechequeTime"]);
            }
        }

        [Fact]
        public void TransactionsEx_ReturnRefundsBonuses_RollbacksAndCancelBill()
        {
            using (var env = new RkEnvironment())
            {
                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order2));
                var sale = env.Cheque(1, Order2, o => Payment(env.Settings.TsMode.BonusCurrency.Guid, 100m));
                env.Transactions(sale);
                var afterSale = env.Backend.BonusBalance(Phone);

                var back = env.Transactions(env.Cheque(3, Order2, o => Payment(env.Settings.TsMode.BonusCurrency.Guid, 100m)));
                Assert.Equal(0, back.Result);
                Assert.Equal(1, back.TRResponse.ModifyOrder.ClearMCRPayments);
                Assert.Equal(500m, env.Backend.BonusBalance(Phone));
                Assert.Equal(ChequeStateEnum.Draft, env.Orders.GetByGuid(Order2).State);

                Assert.Equal(0, env.Transactions(env.Cheque(2, Order2)).Result);
                var returnRollback = env.Transactions(env.Cheque(4, Order2));
                Assert.Equal(1, returnRollback.Result);
                Assert.Equal(nameof(InvalidOperationException), returnRollback.SolvonorException.ExceptionClass);

                env.CardInfo(env.FindCard(Card1), env.Cheque(5, Order1));
                env.Transactions(env.Cheque(6, Order1));
                Assert.Equal(0, env.Transactions(env.Cheque(12, Order1)).Result);
                Assert.Equal(ChequeStateEnum.Draft, env.Orders.GetByGuid(Order1).State);
            }
        }

        [Fact]
        public void FindEMail_IssuesCardsForCredentials()
        {
            using (var env = new RkEnvironment())
            {
                var card = env.FindCard(Phone);
                Assert.NotEqual(card, env.FindCard(Phone));
                Assert.Equal(Phone, env.Customers.GetByCardNumber(card).Credential);

                Assert.Equal(-5L, env.FindCard("-5"));
                Assert.Null(env.Customers.GetByCardNumber(-5));

                var magic = env.Customers.GetByCardNumber(env.FindCard("{\"MC\":\"VESNA\"}"));
                Assert.Equal("VESNA", magic.MagicCode);
                Assert.Equal(0, magic.NeedCheckInFlag);

                var external = Guid.NewGuid().ToString("B");
                Assert.Equal(external, env.Customers.GetByCardNumber(env.FindCard(external)).Credential);
            }
        }

        [Fact]
        public void GetCardImageEx_GuestPhoto_AndDiscountLimitInfo()
        {
            using (var env = new RkEnvironment())
            {
                var card = env.FindCard(Phone);
                env.CardInfo(card, env.Cheque(0));

                var image = env.FarCards.GetCardImageEx(Read<GetCardImageExParam>(new XElement("GetCardImageExParam", new XElement("Card", card))));
                Assert.Equal("https://loyalty.example/photos/1.jpg", image.ImageInfo.FileName);

                Assert.Equal(0, env.FarCards.GetDiscountInfoLevelL(Read<GetDiscountLevelInfoLParam>(new XElement("GetDiscLevelInfoLParam"))).Result);
            }
        }
    }
}
