using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml.Linq;
using System.Xml.Serialization;
using Agents.Pos.Core.Jobs.Configurations;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;
using Agents.Pos.Velmerix.App.AppBuilding;
using Agents.Pos.Velmerix.App.Settings;
using Agents.Pos.Velmerix.Rk.Bll.Settings;
using Agents.Pos.Velmerix.Rk.Daemon;
using Agents.Pos.Velmerix.Rk.Daemon.EndPoint;
using Agents.Pos.Velmerix.Rk.Dal;
using Agents.Pos.Velmerix.Rk.Dal.Repositories;
using Agents.Pos.Velmerix.Rk.Dto.EndPoint;
using StandIns;
using Xunit;

namespace VelmerixAgent.Tests.RkBll
{
    [CollectionDefinition("RkDaemon", DisableParallelization = true)]
    public class RkDaemonCollection
    {
    }

    /// <summary>
    /// The r_keeper side as the program joins it: the r_keeper and backend stand-ins in-process, the core from AppVelmerixBuilder,
    /// RkAppDaemon.Start over the shipped RkAppSettings.json pointed at the stand-in; fresh Db/rkpos.db and Db/velmerix.db.
    /// </summary>
    public sealed class RkEnvironment : IDisposable
    {
        public const string Order1 = "{4D3C2B1A-0501-4A5B-8C7D-000000000501}";
        public const string Order2 = "{4D3C2B1A-0502-4A5B-8C7D-000000000502}";
        public const string Order3 = "{4D3C2B1A-0503-4A5B-8C7D-000000000503}";
        public const string Phone = "+79161234567";
        public const string Card1 = "1000001";

        public RKeeperStandIn RKeeper { get; }
        public BackendStandIn Backend { get; }
        public RkAppSettings Settings { get; }
        public VelmerixDependencies Core { get; }
        public RkAppDaemon Daemon { get; }
        public DbContextFactory RkDb { get; }
        public IFarCards FarCards => Daemon.Controller;

        public RkEnvironment(bool multiFr = false, bool pushPaymentsByFpa = false, Action<RkAppSettings> tune = null)
        {
            var baseDirectory = AppDomain.CurrentDomain.BaseDirectory;
            var db = Path.Combine(baseDirectory, "Db");
            foreach (var file in new[] { "rkpos.db", "velmerix.db" })
            {
                File.Delete(Path.Combine(db, file));
            }

            var data = Path.Combine(baseDirectory, "Data");
            RKeeper = (RKeeperStandIn)new RKeeperStandIn(data).Start(0);
            Backend = (BackendStandIn)new BackendStandIn(data).Start(0);

            Settings = RkAppDaemon.LoadSettings(ShippedSettingsDirectory());
            Settings.RkeeperXmlInterface.HttpCashBoxServer.Port = RKeeper.Port;
            Settings.RkeeperXmlInterface.TcpCashBoxServer.Port = RKeeper.Port;
            Settings.Plugin.NotificationInterval = null;
            Settings.Plugin.PushDiscountTasksInterval = null;
            tune?.Invoke(Settings);

            var timeout = TimeSpan.FromSeconds(10);
            Core = new AppVelmerixBuilder().Build(new AppVelmerixSettings
            {
                RestaurantId = "777",
                ExternalId = "1234",
                Pin = "4321",
                ConnectionSettings = new ConnectionSettings
                {
                    AuthUri = Backend.BaseUri,
                    PosApiV2Uri = Backend.BaseUri,
                    PosApiV2ApiSubPath = "api/pos/v2",
                    PosApiV2PingSubPath = "api/pos/v2/ping",
                    OfflineApiUri = Backend.BaseUri,
                    SettingsApiUri = Backend.BaseUri,
                    WebAppUri = Backend.BaseUri,
                    AsyncRequestTimeout = timeout,
                    SyncRequestTimeout = timeout,
                    PaymentSyncRequestTimeout = timeout,
                },
                JobConfigurations = new JobConfigurations
                {
                    GetFastNotificationsJob = new SimpleJobConfiguration { JobInterval = TimeSpan.FromMilliseconds(300) },
                },
                Rk = Settings,
                OrganizationDefaultSettings = new OrganizationStoredItem
                {
                    ClientId = Guid.NewGuid(),
                    Mode = OrganizationMode.Hybrid,
                    AllowPaymentWithoutPhoto = true,
                    AllowPayWithBonusesOnCashDiscount = true,
                    MaximumBonusPercent = 0.5m,
                    MinimumCashPayment = 1m,
                    GuestDataTtlSeconds = 86400,
                    MultiFr = multiFr,
                    PushPaymentsByFpa = pushPaymentsByFpa,
                },
            });

            Core.Scheduler.Start();
            Daemon = new RkAppDaemon().Start(Core.Workflow, Core.OperationExecutor, Core.MetricSender, Core.Configuration);
            RkDb = DbContextFactory.Sqlite(Path.Combine(db, "rkpos.db"));
        }

        public CustomerInfoRepository Customers => new CustomerInfoRepository(RkDb);

        public OrderInfoRepository Orders => new OrderInfoRepository(RkDb);

        public static string ShippedSettingsDirectory()
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "RkAppSettings.json")))
                {
                    return dir.FullName;
                }

                var shipped = Path.Combine(dir.FullName, "VelmerixAgent", "RkAppSettings.json");
                if (File.Exists(shipped))
                {
                    return Path.GetDirectoryName(shipped);
                }
            }

            throw new FileNotFoundException("RkAppSettings.json");
        }

        /// <summary>A FarCards request as r_keeper posts it, read the way the endpoint reads it.</summary>
        public static T Read<T>(XElement xml)
        {
            using (var reader = xml.CreateReader())
            {
                return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
            }
        }

        /// <summary>The Cheque element of a FarCards request for the stand-in's order as it stands now (lines from its dishes).</summary>
        public XElement Cheque(int chmode, string orderGuid = null, Func<XElement, object> extra = null, string checkGuid = null)
        {
            var cheque = new XElement(
                "Cheque",
                new XAttribute("stationcode", "1"),
                new XAttribute("restaurantcode", "777"),
                new XAttribute("cashservername", "MIDSERVER"),
                new XAttribute("generateddatetime", DateTime.Now.ToString("s", CultureInfo.InvariantCulture)),
                new XAttribute("chmode", chmode),
                new XAttribute("locale", 1049),
                new XAttribute("shiftdate", DateTime.Today.ToString("s", CultureInfo.InvariantCulture)),
                new XAttribute("shiftnum", 128));
            if (orderGuid == null)
            {
                return cheque;
            }

            var order = RKeeper.FindOrder(orderGuid);
            var dishes = order.Descendants("Dish").Where(d => (string)d.Attribute("deleted") != "true").ToList();
            var data = new XElement(
                "CHECKDATA",
                new XAttribute("orderguid", orderGuid),
                new XAttribute("ordernum", (string)order.Attribute("orderName")),
                new XAttribute("checkguid", checkGuid ?? Guid.NewGuid().ToString("B").ToUpperInvariant()),
                new XAttribute("tablename", (string)order.Element("Table").Attribute("name")),
                new XAttribute("guests", order.Element("Guests").Elements().Count()),
                new XAttribute("startservice", DateTime.Now.AddMinutes(-30).ToString("s", CultureInfo.InvariantCulture)),
                new XElement("CHECKPERSONS", new XElement("PERSON", new XAttribute("id", "10002"), new XAttribute("code", "2"),
                    new XAttribute("name", "Официант Петров"), new XAttribute("role", "waiter"))),
                new XElement("CHECKLINES", dishes.Select(d => new XElement(
                    "LINE",
                    new XAttribute("id", (string)d.Attribute("guid")),
                    new XAttribute("code", (string)d.Attribute("code")),
                    new XAttribute("name", (string)d.Attribute("name")),
                    new XAttribute("uni", (string)d.Attribute("uni")),
                    new XAttribute("type", "dish"),
                    new XAttribute("quantity", Money((int)d.Attribute("quantity") / 10)),
                    new XAttribute("price", Money((int)d.Attribute("price"))),
                    new XAttribute("sum", Money((int)d.Attribute("amount")))))));
            if (extra != null)
            {
                data.Add(extra(order));
            }

            cheque.Add(data);
            return cheque;
        }

        public static string Money(long cents) => (cents / 100m).ToString("0.00", CultureInfo.InvariantCulture);

        public static XElement CardInfoRequest(long card, XElement cheque) =>
            new XElement("GetCardInfoExParam", cheque, new XElement("Card", card), new XElement("Restaurant", 777), new XElement("UnitNo", 1));

        public static XElement TransactionsRequest(XElement cheque) => new XElement("TransactionsExParam", new XElement("EpTransactions"), cheque);

        public static XElement Payment(Guid currency, decimal sum) =>
            new XElement("CHECKPAYMENTS", new XElement("PAYMENT", new XAttribute("id", currency.ToString("B").ToUpperInvariant()),
                new XAttribute("sum", sum), new XAttribute("bsum", sum)));

        public GetCardInfoExResp CardInfo(long card, XElement cheque) => FarCards.GetCardInfoEx(Read<GetCardInfoExParam>(CardInfoRequest(card, cheque)));

        public TransactionsExResp Transactions(XElement cheque) => FarCards.TransactionsEx(Read<TransactionsExParam>(TransactionsRequest(cheque)));

        public long FindCard(string credential) =>
            FarCards.FindEMail(Read<FindEMailParam>(new XElement("FindEMailParam", new XElement("EMail", credential))))
                .EMailInfo.CardNumber;

        public static void WaitFor(Func<bool> condition, string what, int seconds = 20)
        {
            var until = DateTime.Now.AddSeconds(seconds);
            while (!VelmerixAgent.Tests.Core.CoreJobsTests.Holds(condition))
            {
                Assert.True(DateTime.Now < until, "Timed out waiting for " + what);
                Thread.Sleep(100);
            }
        }

        public void Dispose()
        {
            Daemon.Stop();
            Core.Dispose();
            RkDb.Dispose();
            RKeeper.Dispose();
            Backend.Dispose();
        }
    }
}
