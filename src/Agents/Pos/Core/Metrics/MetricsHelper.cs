/*
 * Turns a failed queued request into an error-level MetricEvent with origin "requestQueue", so
 * request-queue failures are reported through the same metric path as operations.
 */
using Agents.Pos.ApiV2.ApiClient.QueueOfRequests;

namespace Agents.Pos.Core.Metrics
{
    public static class MetricsHelper
    {
        public static MetricEvent ToMetrics(this BadRequest v)
        {
            // The parameterless constructor stamps the event with the time of conversion, not the
            // time of the request. AdditionalInfo joins the exception type, its message and the
            // serialized request into one string.
            var metricEvent = new MetricEvent
            {
                ErrorType = "BadRequest",
                Origin = "requestQueue",
                MetricLevel = MetricLevel.Error,
                OrderId = v.Request.OrderId.ToString(),
                AdditionalInfo = "Exception: " +
                                 v.Exception.GetType().Name +
                                 ". Message: " +
                                 v.Exception.Message +
                                 ". Request: " +
                                 v.Request.Request.Serialize(),
                HttpStatusCode = v.HttpStatusCode,
                Mode = ExecutionMode.Unknown,
                Type = v.Request.OperationName
            };
            return metricEvent;
        }
    }
}
