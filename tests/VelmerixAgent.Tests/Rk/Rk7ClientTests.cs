using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Module.Rk7XmlInterface.Client;
using Module.Rk7XmlInterface.Client.Dto;
using Module.Rk7XmlInterface.Client.Dto.Request;
using Module.Rk7XmlInterface.Client.Dto.Response;
using StandIns;
using Xunit;

namespace VelmerixAgent.Tests.Rk
{
    /// <summary>The project's r_keeper XML interface client (Rk7ClientFactory, as Agents.Pos.Velmerix.Rk.Bll builds it) against the r_keeper stand-in:
    /// HTTP for the queries, XITransport.Wrapper (native stand-in) for SaveOrder and PayOrder.</summary>
    public sealed class Rk7ClientTests : IDisposable
    {
        private const string Order501 = "{4D3C2B1A-0501-4A5B-8C7D-000000000501}";
        private const string Order502 = "{4D3C2B1A-0502-4A5B-8C7D-000000000502}";
        private readonly HttpStandIn rkeeper = new RKeeperStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")).Start(0);
        private readonly Rk7XmlInterfaceClient client;

        public Rk7ClientTests()
        {
            client = Rk7ClientFactory.Create(Settings(rkeeper.Port, "xml"));
        }

        public void Dispose()
        {
            client.Dispose();
            rkeeper.Dispose();
        }

        private static RkeeperXmlInterfaceInfo Settings(int port, string password) => new RkeeperXmlInterfaceInfo
        {
            HttpCashBoxServer = new SettingRkeeperServerInfoHttp
            {
                Schema = "http", Host = "127.0.0.1", Port = port, TimeOutSeconds = 30, User = new SettingExtUser { Username = "xml", Password = password }
            },
            TcpCashBoxServer = new SettingRkeeperServerInfoTcp { Host = "127.0.0.1", Port = port, TimeOutSeconds = 30 }
        };

        private T Call<T>(Rk7XmlInterfaceRequest request) where T : Rk7QueryResultBase, new()
        {
            var result = client.CallAsync<T>(request).GetAwaiter().GetResult();
            Assert.True(result.Status == Rk7QueryResultStatusEnum.Ok, result.ErrorText);
            return result;
        }

        [Fact]
        public void GetSystemInfo_IsAnswered_AndAWrongUserIsRefused()
        {
            var info = Call<Rk7QueryResultGetSystemInfo>(Rk7XmlInterfaceRequestFactory.GetSystemInfo()).SystemInfo;
            Assert.Equal(("MIDSERVER", 777, "777"), (info.NetName, info.RestaurantCode, info.Restaurant.Code));

            using (var stranger = Rk7ClientFactory.Create(Settings(rkeeper.Port, "wrong")))
                Assert.Throws<InvalidOperationException>(() => stranger.CallAsync<Rk7QueryResultGetSystemInfo>(Rk7XmlInterfaceRequestFactory.GetSystemInfo()).GetAwaiter().GetResult());
        }

        [Fact]
        public void OrderListOrderAndCalcOrder2_AreRead()
        {
            var visits = Call<Rk7QueryResultGetOrderList>(Rk7XmlInterfaceRequestFactory.GetOrderList()).Visits;
            var listed = visits.SelectMany(v => v.Orders).Single(o => o.Guid == Order501);
            Assert.Equal((1, "Стол 1", 4), (listed.TableCode, listed.TableName, visits.Count));

            var order = Call<Rk7QueryResultGetOrder>(Rk7XmlInterfaceRequestFactory.GetOrder(Order501, 0, 0)).Order;
            var dishes = order.Sessions.SelectMany(s => s.Dishes).ToList();
            Assert.Equal(new[] { "101", "102", "201" }, dishes.Select(d => d.Code));
            Assert.Equal(order.Amount, dishes.Sum(d => d.Amount));
            Assert.All(dishes, d => Assert.Equal(Rk7CheckItemStateEnum.Opened, d.State));

            // Without payments r_keeper splits the order among the fiscal currencies; with one it binds the lines that currency pays.
            var split = Call<Rk7QueryResultCalcOrder2>(Rk7XmlInterfaceRequestFactory.CalcOrder2(new Rk7OrderCmdItem { Guid = Order501 }, null));
            Assert.Equal(order.Amount, split.Payments.Sum(p => p.Amount));
            var fr2 = split.Payments.Single(p => p.Guid == "{90C192CF-D3AC-44AF-8F21-DDB66CAD4A26}");
            var bound = Call<Rk7QueryResultCalcOrder2>(Rk7XmlInterfaceRequestFactory.CalcOrder2(new Rk7OrderCmdItem { Guid = Order501 }, new List<Rk7PayCmdItem> { fr2 }));
            Assert.Equal(dishes.Single(d => d.Code == "201").Uni, bound.Bindings.Single().Uni.ToString());
        }

        [Fact]
        public void RefListAndRefData_WithFiltersAndHierarchy_AreRead()
        {
            var prices = Call<Rk7QueryResultGetRefList>(Rk7XmlInterfaceRequestFactory.GetRefList()).Rk7References.Single(r => r.RefName == "Prices");
            Assert.Equal(5, prices.DataVersion);

            // PriceLimitsSyncJob's filters: both must hold (price type 1 AND psLoLimit).
            var limits = Call<Rk7QueryResultGetRefData<Rk7ReferenceInfoGeneric<Rk7ReferenceItemPrice>>>(Rk7XmlInterfaceRequestFactory.GetRefData(
                Rk7ReferenceEnum.Prices, null, null, null,
                filters: new List<Rk7PropFilter>
                {
                    new Rk7PropFilter { Kind = Rk7PropFilterKindEnum.Prop, Masked = Rk7PropFilterMaskedEnum.Ok, PropName = "PriceType", PropValue = "1" },
                    new Rk7PropFilter { Kind = Rk7PropFilterKindEnum.Prop, Masked = Rk7PropFilterMaskedEnum.Ok, PropName = "Species", PropValue = "psLoLimit" }
                })).Rk7Reference.Items;
            Assert.Equal(new[] { "2102", "2203", "2104" }, limits.Select(p => p.ObjectId));
            Assert.All(limits, p => Assert.Equal(Rk7PriceSpeciesEnum.LoLimit, p.Species));

            var menu = Call<Rk7QueryResultGetRefData<Rk7ReferenceInfoMenuItems>>(Rk7XmlInterfaceRequestFactory.GetRefData(
                Rk7ReferenceEnum.MenuItems, null, null, null, twoTableMode: true)).Rk7Reference;
            Assert.Equal("{9E1C5A10-0000-4000-8000-000000002102}", menu.Items.Single(i => i.Ident == 2102).GuidString);

            // BonusAsDiscountSettingProvider's filter: several currencies by a masked GUID list.
            var currencies = Call<Rk7QueryResultGetRefData<Rk7ReferenceInfoGeneric<Rk7ReferenceItemCurrency>>>(Rk7XmlInterfaceRequestFactory.GetRefData(
                Rk7ReferenceEnum.Currency,
                propFilters: new List<Rk7PropFilter>
                {
                    new Rk7PropFilter
                    {
                        Masked = Rk7PropFilterMaskedEnum.Mask, PropName = nameof(Rk7ReferenceItemCurrency.GuidString),
                        PropValue = "{0CB1E29C-658C-4A14-95E6-0AF593BD04CF}|{18F135D2-5F55-4203-B018-50C5A38FD547}"
                    }
                })).Rk7Reference.Items;
            Assert.Equal(new[] { "Бонусы", "Бонусы TS" }, currencies.Select(c => c.RemoteName));

            var groups = Call<Rk7QueryResultGetRefData<Rk7ReferenceInfoClassificatorGroups>>(Rk7XmlInterfaceRequestFactory.GetRefData(
                Rk7ReferenceEnum.ClassificatorGroups, withChildItems: Rk7WithChildItemsEnum.All, isOnlyActive: true)).Rk7Reference.Hierarchy;
            Assert.Equal(new[] { "Кухня", "Бар", "Десерты" }, groups.Single(g => g.GuidString == "{36F675CC-81E7-4EF5-A8E2-5D940ED90475}").Hierarchy.Select(g => g.RemoteName));
        }

        [Fact]
        public void SaveOrderAndPayOrder_GoThroughXiTransport_AndCloseTheOrder()
        {
            var unpaid = Call<Rk7QueryResultGetOrder>(Rk7XmlInterfaceRequestFactory.GetOrder(Order502, 0, 0)).Order.UnpaidAmount;
            var save = new Rk7CmdSaveOrder { Order = new Rk7OrderCmdItem { Guid = Order502 }, LockStation = new Rk7RefItemBase { Code = "1" } };
            save.Sessions.Add(new Rk7SessionCmdItem
            {
                Station = new Rk7RefItemBase { Code = "1" },
                Author = new Rk7RefItemBase { Guid = "{6513270E-269E-4D37-B2A7-4DE452E6B438}" },
                Creator = new Rk7RefItemBase { Guid = "{6513270E-269E-4D37-B2A7-4DE452E6B438}" },
                Prepays = { new Rk7PrepayItem { Guid = "{18F135D2-5F55-4203-B018-50C5A38FD547}", Amount = unpaid, CardCode = "1234567" } }
            });
            var saved = Call<Rk7QueryResultSaveOrder>(Rk7XmlInterfaceRequestFactory.SaveOrder(save));
            var prepay = saved.Order.Sessions.SelectMany(s => s.Prepays).Single();
            Assert.Equal((unpaid, "Бонусы TS"), (prepay.Amount, prepay.Name));

            var pay = Rk7XmlInterfaceRequestFactory.PayOrder(new Rk7OrderCmdItem { Guid = Order502 }, new Rk7RefItemBase { Code = "1" }, new Rk7RefItemBase { Code = "1" });
            Assert.Equal(1001, Call<Rk7QueryResultPayOrder>(pay).PrintChecks.Single().CheckNumber);
            var closed = Call<Rk7QueryResultGetOrder>(Rk7XmlInterfaceRequestFactory.GetOrder(Order502, 0, 0)).Order;
            Assert.True(closed.Finished && closed.Paid);
            Assert.Equal(Rk7CheckItemStateEnum.Payed, closed.Sessions.SelectMany(s => s.Prepays).Single().State);

            var again = client.CallAsync<Rk7QueryResultPayOrder>(pay).GetAwaiter().GetResult();
            Assert.Equal(Rk7QueryResultStatusEnum.QueryExecutionError, again.Status);
            Assert.Contains("closed", again.ErrorText);
        }
    }
}
