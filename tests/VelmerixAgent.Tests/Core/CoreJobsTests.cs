using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using Agents.DomainSpecificTypes;
using Agents.Pos.ApiClientBase;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;
using Agents.Pos.Core;
using Agents.Pos.Core.Commands;
using Agents.Pos.Core.Dal.Repositories;
using Agents.Pos.Core.Jobs;
using Agents.Pos.Core.Metrics;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.Operations;
using Agents.Pos.Core.Settings;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;
using Agents.Pos.Offliner;
using Agents.Pos.Offliner.ApiClient;
using Agents.Pos.Offliner.Jobs;
using Agents.Pos.Settings.ApiClient;
using Agents.TinyWorker;
using TinyClient;
using TinyClient.Response;
using Xunit;
using static VelmerixAgent.Tests.Core.CoreStorageTests;

namespace VelmerixAgent.Tests.Core
{
    public class CoreJobsTests
    {
        /// <summary>Agents.Pos.Core.Dal's contexts share one SqliteConnection: a poll that meets another thread's write reads again.</summary>
        private static void WaitFor(Func<bool> condition)
        {
            var sw = Stopwatch.StartNew();
            while (!Holds(condition) && sw.Elapsed < TimeSpan.FromSeconds(20))
                Thread.Sleep(50);
            Assert.True(condition());
        }

        internal static bool Holds(Func<bool> condition)
        {
            try { return condition(); }
            catch (InvalidOperationException) { return false; }
        }

        private static BatchRequestInQueue InQueue(string operation, Guid orderId, params IOrderCommand[] commands) =>
            new BatchRequestInQueue(operation, new PosApiBatchRequest(ApiV2RequestFactory.CreateBatch(orderId, commands).Build().GetRequests()), orderId);

        [Fact]
        public void RequestQueue_ReplaysStoredRequestsAtStart_SendsNewOnes_AndReportsRefusedOnes()
        {
            using (var db = new CoreDb())
            using (var backend = new CoreBackend())
            {
                var repository = new RequestRepository(db.Factory);
                var leftOver = Guid.NewGuid();
                repository.AddScheduledRequest(InQueue("UpdateOrder", leftOver, new CreateOrUpdateOrderCommand(Cash(leftOver, ("101", 300m, 0m)))));

                var metrics = new MetricsQueue(200);
                var metricSender = new MetricSender(metrics);
                using (var queue = RequestQueue.Create(() => backend.PosV2, repository, TimeSpan.FromSeconds(10)))
                {
                    queue.OnBadRequest += (_, e) => metricSender.Send(e.ToMetrics());
                    // The queue removes each sent request on a continuation of its own, and the removals share Agents.Pos.Core.Dal's one
                    // connection: each ends before the next request is added.
                    queue.Start();
                    WaitFor(() => backend.Server.OrderState(leftOver) != null && repository.GetUndoneRequests().Count == 0);
                    Assert.Equal(300m, (decimal)backend.Server.OrderState(leftOver)["order"]["sum"]);

                    var orderId = Guid.NewGuid();
                    new CommandAndRequestQueue(queue).Push("Precheque", orderId, new IOrderCommand[]
                        { new CreateOrUpdateOrderCommand(Cash(orderId, ("202", 150m, 0m))), new SetSumForBonusesCommand(orderId, 150m) });
                    WaitFor(() => backend.Server.OrderState(orderId) != null && repository.GetUndoneRequests().Count == 0);
                    Assert.Equal(150m, (decimal)backend.Server.OrderState(orderId)["sumForBonuses"]);

                    var unknown = Guid.NewGuid();
                    queue.ExecuteQueuedNoWait(InQueue("Close", unknown, new CloseCommand(unknown)));
                    WaitFor(() => metrics.Count == 1 && repository.GetUndoneRequests().Count == 0);
                    var bad = metrics.Peek(1).Single();
                    Assert.Equal(("Close", "BadRequest", MetricLevel.Error, 404, unknown.ToString()),
                        (bad.Type, bad.ErrorType, bad.MetricLevel, bad.HttpStatusCode, bad.OrderId));
                }
            }
        }

        private class Operation : IPosOperation<string, string>
        {
            private readonly Exception remoteError;
            public readonly List<string> Calls = new List<string>();

            public Operation(Exception remoteError = null, bool allowLocal = true)
            {
                this.remoteError = remoteError;
                IsAllowDoLocal = allowLocal;
            }

            public Guid? GlobalRequestId => null;
            public string Name => "Test";
            public bool IsAllowDoLocal { get; private set; }
            public void SetAllowDoLocal(bool isAllowDoLocal) => IsAllowDoLocal = isAllowDoLocal;
            public void Begin(long sequenceNum, bool isServiceAvaliable) => Calls.Add(isServiceAvaliable ? "online" : "offline");
            public void Finally(Exception e = null) => Calls.Add(e == null ? "done" : "failed");

            public string DoRemote(string request)
            {
                Calls.Add("remote");
                if (remoteError != null) throw remoteError;
                return "remote " + request;
            }

            public string DoLocal(string request)
            {
                Calls.Add("local");
                return "local " + request;
            }
        }

        [Fact]
        public void PingJob_TurnsTheServiceOfflineAndOnline_AndTheHybridExecutorWorksLocallyWhileOffline()
        {
            using (var backend = new CoreBackend())
            {
                var ping = new HttpPingJob(backend.PosV2Http, HttpClientRequest.CreateGet(CoreBackend.PosApiV2SubPath + "/ping"));
                var executor = new HybridOperationExecutor(() => backend.PosV2Http.ServiceState.ServiceIsAvailable);
                var offline = 0;
                backend.PosV2Http.ServiceState.ServiceBecomeOffline += (_, e) => offline++;

                Assert.Equal(JobMessageLevel.Nothing, ping.Do().Level);
                Assert.Equal("remote a", executor.Do(new Operation(), "a"));

                backend.Server.Unavailable = true;
                Assert.StartsWith("Ping failed because of", ping.Do().Message);
                Assert.Equal("Ping failed again", ping.Do().Message);
                Assert.Equal(1, offline);
                var operation = new Operation();
                Assert.Equal("local b", executor.Do(operation, "b"));
                Assert.Equal(new[] { "offline", "local", "done" }, operation.Calls);

                backend.Server.Unavailable = false;
                Assert.Equal(JobMessageLevel.Nothing, ping.Do().Level);
                Assert.True(backend.PosV2Http.ServiceState.ServiceIsAvailable);
            }
        }

        [Fact]
        public void HybridExecutor_RetriesLocallyOnlyTransportFailures()
        {
            var executor = new HybridOperationExecutor(() => true);
            TinyHttpException Http(HttpStatusCode code) => new TinyHttpException(new EmptyResponse(new ResponseInfo(code)));

            Assert.Equal("local a", executor.Do(new Operation(Http(HttpStatusCode.BadGateway)), "a"));
            Assert.Equal("local a", executor.Do(new Operation(new WebException("refused")), "a"));
            var refused = new Operation(Http(HttpStatusCode.BadRequest));
            Assert.Throws<TinyHttpException>(() => executor.Do(refused, "a"));
            Assert.Equal(new[] { "online", "remote", "failed" }, refused.Calls);
            Assert.Throws<WebException>(() => executor.Do(new Operation(new WebException("refused"), allowLocal: false), "a"));
        }

        [Fact]
        public void ReservePromocodeJob_FillsThePool_AndAnOrderKeepsTheCodeItTook()
        {
            using (var db = new CoreDb())
            using (var backend = new CoreBackend())
            {
                var pool = new PromocodePool(new PromocodeRepository(db.Factory), TimeSpan.FromHours(1));
                var job = new ReservePromocodeJob(backend.PosV2, pool, Guid.NewGuid(), 3);

                Assert.StartsWith("Promocode received. count:3", job.Do().Message);
                Assert.Equal(3, pool.ActualPoolSize);
                Assert.Equal(JobMessageLevel.Nothing, job.Do().Level);

                var orderId = Guid.NewGuid();
                var code = pool.TryReserve(orderId);
                Assert.StartsWith("1234#", code.PrintableValue);
                Assert.Equal(code.PrintableValue, pool.TryReserve(orderId).PrintableValue);
                Assert.Equal(code.PrintableValue, pool.TryGetReserved(orderId).PrintableValue);
                Assert.Equal(2, pool.ActualPoolSize);
                Assert.NotEqual(code.PrintableValue, pool.TryReserve(Guid.NewGuid()).PrintableValue);
            }
        }

        [Fact]
        public void SendMetricsJob_SendsQueuedMetrics_AndDropsThemWhenTheBackendRefuses()
        {
            using (var backend = new CoreBackend())
            {
                var metrics = new MetricsQueue(200);
                var sender = new MetricSender(metrics);
                var job = new SendMetricsJob(metrics, backend.PosV2, () => "1234", "1.0", "Velmerix", 50);
                Assert.Equal(JobMessageLevel.Nothing, job.Do().Level);

                sender.Send(new MetricEvent { Type = "PayOperation", Origin = "OperationMetricsDecorator", MetricLevel = MetricLevel.Error, Mode = ExecutionMode.RemoteAndLocal });
                sender.Send(new MetricEvent { Type = "Checkin", Origin = "OperationMetricsDecorator", MetricLevel = MetricLevel.Debug, Mode = ExecutionMode.Remote });
                Assert.Equal("2 metrics sent", job.Do().Message);
                Assert.Equal(0, metrics.Count);
                var sent = backend.Server.PosEvents();
                Assert.Equal(new[] { "PayOperation:True:RemoteAndLocal:1234:Velmerix", "Checkin:False:Remote:1234:Velmerix" },
                    sent.Select(e => $"{e["eventType"]}:{e["isError"]}:{e["mode"]}:{e["externalId"]}:{e["eventSource"]}"));

                backend.Server.Unavailable = true;
                sender.Send(new MetricEvent { Type = "Close", MetricLevel = MetricLevel.Normal });
                Assert.StartsWith("Monitoring info sending failed and canceled", job.Do().Message);
                Assert.Equal(0, metrics.Count);
            }
        }

        [Fact]
        public void GuestSync_AdoptsTheServerEpoch_ThenLoadsGuestsAndBalances()
        {
            using (var db = new CoreDb())
            using (var backend = new CoreBackend())
            {
                var organizations = new OrganizationRepositoryWithCache(new OrganizationRepository(db.Factory));
                var guests = new GuestRepository(db.Factory);
                var epochs = new EpochRepository(db.Factory);
                var orders = new OrderRepository(db.Factory);
                var syncronizator = new Syncronizator(
                    GuestSyncApiClient.Create(SessionKeyHolder.CreateFor.Offliner(backend.Options), backend.Server.BaseUri, backend.Setup), guests, epochs);
                var large = new LargeGuestSyncronizationJob(syncronizator, organizations);
                var small = new SmallGuestSyncronizationJob(syncronizator, organizations);
                Assert.Equal(JobMessageLevel.Nothing, large.Do().Level);
                organizations.AddOrUpdate("1234", "4321");

                Assert.Equal("OfflineDeniedResult", large.Do().Message);
                backend.Server.SetSetting("AllowLocalPayments", "true");

                // guests of the old epoch go, but not one checked into an order
                guests.AddOrUpdate(new Guest(StoredGuest(1m, "9990001")));
                guests.AddOrUpdate(new Guest(StoredGuest(1m, "9990002")));
                var order = orders.GetOrCreate(Guid.NewGuid(), out _).Checkin(guests.GetOrNullBy(GuestSearchMethod.Card("9990001")), GuestSearchMethod.Card("9990001"));
                orders.AddOrUpdate(order);

                Assert.Equal("EpochMismatchResult LocalEpoch: [E: 0], [L: 0], [S: 0] ServerEpoch: [E: 1], [L: 3], [S: 3]", large.Do().Message);
                Assert.Equal(1, epochs.Get().Number);
                Assert.NotNull(guests.GetOrNullBy(GuestSearchMethod.Card("9990001")));
                Assert.Null(guests.GetOrNullBy(GuestSearchMethod.Card("9990002")));

                Assert.Equal("SuccesfullyResult Epoch: [E: 1], [L: 3], [S: 0]", large.Do().Message);
                Assert.Equal("S-Sync SuccesfullyResult Epoch: [E: 1], [L: 3], [S: 3]", small.Do().Message);
                var ivan = guests.GetOrNullBy(GuestSearchMethod.Card("7770001000001"), out var byTrack);
                Assert.Equal(("Иван Петров", 500m, Gender.Male, true, true), (ivan.Name, ivan.BonusBalance, ivan.Gender, ivan.HasPhoto, byTrack));
                Assert.Equal(1250.50m, guests.GetOrNullBy(GuestSearchMethod.Phone("+79031112233")).BonusBalance);
                Assert.Equal(JobMessageLevel.Info, small.Do().Level);
            }
        }

        [Fact]
        public void SettingsSync_ConvertsTheBackendsValues_KeepingCurrentOnesForBadValues()
        {
            using (var db = new CoreDb())
            using (var backend = new CoreBackend())
            {
                var organizations = new OrganizationRepositoryWithCache(new OrganizationRepository(db.Factory));
                var job = new SyncSettingsJob(
                    SettingsApiClient.Create(SessionKeyHolder.CreateFor.PosSettings(backend.Options), backend.Server.BaseUri, backend.Setup), organizations);
                Assert.Equal("Organization is not initialized. Skipping sync settings.", job.Do().Message);

                var current = new ActualSettings(Guid.NewGuid(), "b", "f", OrganizationMode.Hybrid, false, true, 1m, 0m, 7m, 60, false, true, false, false);
                var item = new OrganizationStoredItem { ExternalId = "1234", Password = "4321" };
                item.FillFromSettings(current);
                organizations.AddOrUpdate(new Organization(item));
                backend.Server.SetSetting("Mode", "onlineONLY");
                backend.Server.SetSetting("MinimumCashPayment", "seven");
                backend.Server.SetSetting("AllowLocalPayments", "1");
                backend.Server.SetSetting("MultiFr", null);

                Assert.Equal(JobMessageLevel.Info, job.Do().Level);
                var synced = new OrganizationRepository(db.Factory).GetOrNull().StoredItem.ToActualSettings();
                Assert.Equal((current.ClientId, "Оплата бонусами учтена. Спасибо!", OrganizationMode.OnlineOnly, 0.5m, 100m, 7m, 86400, true, true, true),
                    (synced.ClientId, synced.BonusPaymentFooterTemplate, synced.Mode, synced.MaximumBonusPercent, synced.MinimumLocalPaymentBonusThreshold,
                        synced.MinimumCashPayment, synced.GuestDataTtlSeconds, synced.AllowLocalPayments, synced.MultiFr, synced.ShowUserLoyaltyWebPage));
            }
        }
    }
}
