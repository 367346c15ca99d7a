namespace VelmerixAgent.Tests.Velmerix
{
    using System;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using Agents.Pos.Core.Dal.Repositories;
    using Agents.Pos.Core.Operations;
    using Agents.Pos.Core.StoredItems;
    using Agents.Pos.Core.ValueObjects;
    using Agents.Pos.Velmerix.App.AppBuilding;
    using Agents.Pos.Velmerix.App.Settings;
    using Newtonsoft.Json;
    using StandIns;
    using Xunit;
    using Order = Pos.Api.v2.Contracts.Order;
    using OrderItem = Pos.Api.v2.Contracts.OrderItem;
    using ProductLimit = Pos.Api.v2.Contracts.ProductLimit;

    /// <summary>The builds share Db/velmerix.db under the base directory (VelmerixDbHelper names it): one at a time.</summary>
    [CollectionDefinition("VelmerixCore")]
    public class VelmerixCoreCollection
    {
    }

    /// <summary>
    /// The core as AppVelmerixBuilder.Build makes it from the shipped VelmerixAppSettings.json (pointed at the backend
    /// stand-in), in one workflow mode, on a fresh velmerix.db, with its scheduler running.
    /// </summary>
    public abstract class VelmerixCore : IDisposable
    {
        public static readonly BackendStandIn Backend = (BackendStandIn)new BackendStandIn(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data")).Start(0);

        private static readonly string Database = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Db", "velmerix.db");

        public VelmerixDependencies Core { get; }

        protected VelmerixCore(bool preferFastAnonymous, bool allowLocalPayments)
        {
            if (File.Exists(Database))
                File.Delete(Database);
            Backend.Unavailable = false;
            Backend.SetSetting("AllowLocalPayments", allowLocalPayments ? "true" : "false");

            var settings = JsonConvert.DeserializeObject<AppVelmerixSettings>(File.ReadAllText(ShippedSettings()).Replace("http://127.0.0.1:8087", Backend.BaseUri));
            settings.PreferFastAnonymous = preferFastAnonymous;
            settings.OrganizationDefaultSettings = allowLocalPayments ? new OrganizationStoredItem { AllowLocalPayments = true } : null;
            var jobs = settings.JobConfigurations;
            jobs.HttpPingJob.JobInterval = jobs.GetFastNotificationsJob.JobInterval = jobs.SendMetricsJob.JobInterval =
                jobs.LargeGuestSyncronizationJob.JobInterval = jobs.SmallGuestSyncronizationJob.JobInterval = TimeSpan.FromMilliseconds(200);
            jobs.CompressLogJob = null;

            Core = new AppVelmerixBuilder().Build(settings);
            Core.Scheduler.Start();
            WaitFor(() => !string.IsNullOrEmpty(new OrganizationRepository(Core.DbContextFactory).GetOrNull().StoredItem.FooterForUnknownUser)
                          && new PromocodeRepository(Core.DbContextFactory).ActualPoolSize() > 0);
        }

        private static string ShippedSettings([CallerFilePath] string here = null)
        {
            var copy = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "VelmerixAppSettings.json");
            return File.Exists(copy) ? copy : Path.Combine(Path.GetDirectoryName(here), "..", "..", "..", "VelmerixAgent", "VelmerixAppSettings.json");
        }

        public TResponse Do<TRequest, TResponse>(IPosOperation<TRequest, TResponse> operation, TRequest request) =>
            Core.OperationExecutor.Do(operation, request);

        /// <summary>The backend goes down (or up) and the core's ping job sees it.</summary>
        public void SetOnline(bool online)
        {
            Backend.Unavailable = !online;
            WaitFor(() => Do(new Probe(), 0) == online);
        }

        /// <summary>Reports whether the executor sees the service available.</summary>
        private sealed class Probe : IPosOperation<int, bool>
        {
            private bool available;
            public Guid? GlobalRequestId => null;
            public string Name => "Probe";
            public bool IsAllowDoLocal => true;
            public void SetAllowDoLocal(bool isAllowDoLocal) { }
            public void Begin(long sequenceNum, bool isServiceAvaliable) => available = isServiceAvaliable;
            public void Finally(Exception e = null) { }
            public bool DoRemote(int request) => available;
            public bool DoLocal(int request) => available;
        }

        public static void WaitFor(Func<bool> condition)
        {
            var sw = Stopwatch.StartNew();
            while (!VelmerixAgent.Tests.Core.CoreJobsTests.Holds(condition) && sw.Elapsed < TimeSpan.FromSeconds(30))
                Thread.Sleep(50);
            Assert.True(condition());
        }

        public static Order NewOrder(params (string Code, decimal Sum)[] items)
        {
            var order = new Order
            {
                Id = Guid.NewGuid(), OpenTime = DateTimeOffset.Now, TableNumber = "5", Number = "17", GuestsCount = 2, WaiterName = "Анна", CashierName = "Олег",
                Items = items.Select(i => new OrderItem { Id = Guid.NewGuid(), ProductCode = i.Code, ProductName = "Блюдо " + i.Code, Amount = 1, Sum = i.Sum, SumAfterDiscount = i.Sum }).ToArray(),
            };
            order.Sum = order.SumAfterDiscount = items.Sum(i => i.Sum);
            return order;
        }

        public static ProductLimit[] NoLimits => new ProductLimit[0];

        public static decimal Discount(Pos.Api.v2.Contracts.LoyaltyResult result) => result.ProgramResults.SelectMany(p => p.Operations).Sum(o => o.DiscountSum);

        public static string Promocode(string footer) => Agents.Pos.Velmerix.Bll.Helpers.BatchResultHelper.TryParsePromocode(footer).PrintableValue;

        public static Pos.Api.v2.Contracts.WalletPayment[] Bonus(decimal sum) => new[] { new Pos.Api.v2.Contracts.WalletPayment { WalletCode = "bonus", Sum = sum } };

        public void Dispose()
        {
            Backend.Unavailable = false;
            Core.Dispose();
            File.Delete(Database);
        }
    }

    public sealed class SlowCore : VelmerixCore
    {
        public SlowCore() : base(false, false) { }
    }

    public sealed class FastCore : VelmerixCore
    {
        public FastCore() : base(true, false) { }
    }

    public sealed class OfflinerCore : VelmerixCore
    {
        public OfflinerCore() : base(false, true) =>
            WaitFor(() => new GuestRepository(Core.DbContextFactory).GetOrNullBy(GuestSearchMethod.Phone("+79265550000")) != null
                          && new GuestRepository(Core.DbContextFactory).GetOrNullBy(GuestSearchMethod.Card("1000001"))?.BonusBalance == Backend.BonusBalance("1000001"));
    }
}
