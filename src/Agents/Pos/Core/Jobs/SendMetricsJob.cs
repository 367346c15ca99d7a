/*
 * Sends queued metric events to the server in portions, turning each into a PosEvent tagged with
 * the organization's external id and host details. Events are only peeked at first and are
 * dequeued once the outcome is known. They are removed after a successful send or an HTTP
 * exception. They stay for the next run after a non-ok result code or any other exception. Nothing
 * is sent while the external id locator returns null.
 */
using System;
using System.Linq;
using Agents.Pos.ApiV2.ApiClient;
using Agents.Pos.ApiV2.ApiClient.Client;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using Agents.Pos.Core.Metrics;
using Agents.TinyWorker;
using Pos.Api.v2.Contracts;
using TinyClient;


namespace Agents.Pos.Core.Jobs
{
    public class SendMetricsJob : IJob
    {
        private readonly MetricsQueue queue;
        private readonly IPosApiClient client;
        private readonly Func<string> externalIdLocator;
        private readonly string appVersion;
        private readonly string appName;
        private readonly int metricsPortionSize;
        /// <summary>
        /// Host OS version and platform are read once per process and used when an event carries no
        /// values of its own.
        /// </summary>
        private static readonly string OsVersion = Environment.OSVersion.Version.ToString();
        private static readonly string OsType = Environment.OSVersion.Platform.ToString();


        public SendMetricsJob(MetricsQueue queue, IPosApiClient client, Func<string> externalIdLocator,
            string appVersion, string appName, int metricsPortionSize = 50)
        {
            this.queue = queue;
            this.client = client;
            this.externalIdLocator = externalIdLocator;
            this.appVersion = appVersion;
            this.appName = appName;
            this.metricsPortionSize = metricsPortionSize;
        }

        private string GetOrganizationId()
        {
            return externalIdLocator();
        }

        public JobResult Do()
        {
            // The locator is called again for every event in ConvertToPosEvent, so each event gets
            // the id current at conversion.
            if (GetOrganizationId() == null)
                return JobResult.Nothing;
            // Peek leaves the events in the queue, so a send that fails without an HTTP exception
            // retries the same events later.
            var events = queue.Peek(metricsPortionSize);
            if (!events.Any())
                return JobResult.Nothing;
            var request = Requests.GetSendEventsRequest(events.Select(ConvertToPosEvent));
            try
            {
                // Waits up to one minute. Only the exact, case-sensitive code "ok" counts as
                // success; any other code returns an error and keeps the events.
                var response = client.Send<PosEventsSendResponse>(request, TimeSpan.FromMinutes(1));
                if (response.ResultCode != "ok")
                    return
                        JobResult.Error("Send events not success. Сode: " + response.ResultCode + ", Message: '" +
                                        response.Message + "'");
            }
            catch (TinyHttpException exception)
            {
                // After an HTTP-level exception the portion is dropped, so those events are never
                // resent.
                queue.Dequeue(events.Length);
                return JobResult.Error("Monitoring info sending failed and canceled because of " +
                                       ExceptionHelper.GetErrorString(exception));
            }
            catch (Exception exception)
            {
                // Any other exception keeps the events, so the next run peeks the same portion
                // again.
                return JobResult.Error("Monitoring info sending failed because of " +
                                       ExceptionHelper.GetErrorString(exception));
            }
            // Removes as many events as were peeked; for example, a portion of 50 removes 50.
            queue.Dequeue(events.Length);
            return JobResult.Info($"{events.Length} metrics sent");
        }

        /// <summary>
        /// Event-specific app, version and OS values take priority over the job's defaults through
        /// ??. SourceMethodName repeats the event type, and IsError is true only for
        /// MetricLevel.Error.
        /// </summary>
        private PosEvent ConvertToPosEvent(MetricEvent @event)
        {
            return new PosEvent
            {
                CashVersion = @event.CashVersion,
                ExternalId = GetOrganizationId(),
                TimeStamp = @event.TimeStamp,
                EventType = @event.Type,
                EventScope = @event.Origin,
                EventSource = @event.AppOrNull ?? appName,
                AppVersion = @event.AppVersionOrNull ?? appVersion,
                OsVersion = @event.OsVersionOrNull ?? OsVersion,
                OsType = @event.OsTypeOrNull ?? OsType,
                OrderId = @event.OrderId,
                SourceMethodName = @event.Type,
                Mode = @event.Mode.ToString(),
                IsError = @event.MetricLevel == MetricLevel.Error,
                ErrorType = @event.ErrorType,
                StackInfo = @event.StackOrNull,
                Duration = @event.DurationMs,
                Message = @event.AdditionalInfo,
                HttpStatusCode = @event.HttpStatusCode
            };
        }
    }
}
