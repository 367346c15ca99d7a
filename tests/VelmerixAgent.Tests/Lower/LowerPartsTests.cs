namespace VelmerixAgent.Tests.Lower
{
    using System;
    using System.Linq;
    using System.Threading;
    using Agents.AsyncQueue;
    using Agents.AsyncQueue.ValueTypes;
    using Agents.Pos.ApiV2.ApiClient.Batching;
    using Agents.Pos.ApiV2.ApiClient.Subrequests;
    using Agents.TinyWorker;
    using Module.Pos.Auth.Credentials.RKeeperRestaurant;
    using Newtonsoft.Json.Linq;
        using Xunit;

    public class DelayAndRetryRules
    {
        [Fact]
        public void BoundedLinearDelayIsClampedAndLinearBetweenItsBounds()
        {
            var delay = DelayCalculator.CreateBoundedLinearDelay(TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(3), 2, 6);

            Assert.Equal(TimeSpan.FromSeconds(1), delay.GetFor(0));
            Assert.Equal(TimeSpan.FromSeconds(2), delay.GetFor(4));
            Assert.Equal(TimeSpan.FromSeconds(3), delay.GetFor(100));
        }

        [Fact]
        public void RetrieableOperationRetriesUntilDoneAndReportsTheFirstResult()
        {
            var calls = 0;
            var operation = new RetrieableOperation<string, int>(
                DelayCalculator.NoDelay,
                _ => ++calls < 3 ? RetrieResult<int>.CreateNotFinished() : RetrieResult<int>.CreateFinished(calls),
                "request");

            operation.ExecuteWith(CancellationToken.None);

            Assert.Equal(3, calls);
            Assert.False(operation.WaitFistExecutedAsync().GetAwaiter().GetResult().IsDone);
            Assert.True(operation.WaitUntilOperationIsDoneAsync().IsCompleted);
        }
    }

    public class BatchBuilding
    {
        [Fact]
        public void SubrequestsAreNumberedInOrderAndAnswersGoBackToThem()
        {
            var batch = new Batch();
            var user = batch.Add(new AuthorizeUserByTokenSubRequest("token-1"));
            var data = batch.Add(new GetUserDataSubRequest(user));
            var source = batch.Build();

            var requests = source.GetRequests();
            Assert.Equal(new[] { "user/byToken", "user/data" }, requests.Select(r => r.Query));
            Assert.Contains(requests[0].QueryParams, p => p.Key == "batchId" && p.Value == "0");
            Assert.Equal(user.BatchIndex, JObject.Parse(requests[1].Content).Value<int>("batchIndex"));

            source.SetDone(new[] { "\"guest-7\"", "{\"fullName\":\"Anna\"}" });
            Assert.Equal("guest-7", user.GetAnswer());
            Assert.Equal("Anna", data.GetAnswer().FullName);
            Assert.Throws<InvalidOperationException>(() => batch.Add(new AuthorizeUserByTokenSubRequest("token-2")));
        }

        [Fact]
        public void AnswersOfAnotherLengthAreRefused()
        {
            var batch = new Batch();
            batch.Add(new AuthorizeUserByTokenSubRequest("token-1"));
            var source = batch.Build();

            Assert.Throws<InvalidOperationException>(() => source.SetDone(new[] { "\"a\"", "\"b\"" }));
        }
    }

    public class CredentialsEncryption
    {
        [Fact]
        public void RestaurantIdIsSentEncryptedAndDecryptsBack()
        {
            var credentials = RKeeperRestaurantCredentials.CreateFromRawRestaurantId("199990001", "secret");

            var body = JObject.Parse(Newtonsoft.Json.JsonConvert.SerializeObject(credentials));
            Assert.NotEqual("199990001", body.Value<string>("identity"));
            Assert.Equal("secret", body.Value<string>("secret"));
            Assert.Null(body.Property("Schema"));
            Assert.Equal("199990001", credentials.DecryptRestaurantId());
            Assert.Throws<ArgumentException>(() => RKeeperRestaurantCredentials.CreateFromRawRestaurantId(" ", "secret"));
        }
    }

    public class JobScheduling
    {
        private class CountingJob : IJob
        {
            public int Count;

            public JobResult Do()
            {
                Interlocked.Increment(ref Count);
                return JobResult.Info("done");
            }
        }

        [Fact]
        public void JobRunsAtStartWhenAskedAndThenOnItsInterval()
        {
            var atStart = new CountingJob();
            var later = new CountingJob();
            using (var scheduler = new Scheduler(
                JobSettings.Create(atStart, TimeSpan.FromHours(1), handleAtStart: true),
                JobSettings.Create(later, TimeSpan.FromMilliseconds(50))))
            {
                scheduler.Start();
                Assert.Equal(1, atStart.Count);
                SpinWait.SpinUntil(() => later.Count >= 2, TimeSpan.FromSeconds(5));
            }

            Assert.Equal(1, atStart.Count);
            Assert.True(later.Count >= 2);
        }

        [Fact]
        public void SynchronizedJobsRunOneAtATimeInTurn()
        {
            var first = new CountingJob();
            var second = new CountingJob();
            var settings = JobSettings.CreateSyncronized(
                JobSettings.Create(first, TimeSpan.Zero),
                JobSettings.Create(second, TimeSpan.Zero));

            for (var i = 0; i < 3; i++)
            {
                Thread.Sleep(20);
                settings.Job.Do();
            }

            Assert.Equal(2, first.Count);
            Assert.Equal(1, second.Count);
        }
    }
}
