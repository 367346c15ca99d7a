/*
 * Offers extension methods that wrap an operation in concurrency-check, logging or metrics
 * decorators, plus a helper that derives display names. The order of the calls sets the nesting:
 * op.WithLogging().WithMetrics(sender) makes the metrics decorator the outermost layer.
 */
using Agents.Pos.Core.Metrics;

namespace Agents.Pos.Core.Operations
{
    public static class OperationsHelper
    {
        public static IPosOperation<TReq, TResp> WithConcurrentDebugging<TReq, TResp>(
            this IPosOperation<TReq, TResp> operation)
        {
            return new CheckConcurrenceForDebugDecorator<TReq, TResp>(operation);
        }

        public static IPosOperation<TReq, TResp> WithLogging<TReq, TResp>(
            this IPosOperation<TReq, TResp> operation, bool writeIO = false)
        {
            return new OperationLogDecorator<TReq, TResp>(operation, writeIO);
        }

        public static IPosOperation<TReq, TResp> WithMetrics<TReq, TResp>(
            this IPosOperation<TReq, TResp> operation, MetricSender metricSender)
        {
            return new OperationMetricsDecorator<TReq, TResp>(operation, metricSender);
        }

        /// <summary>
        /// Removes a trailing "operation" suffix, ignoring case, from the runtime type name. For
        /// example, "CreateOrderOperation" becomes "CreateOrder", and any other name is returned
        /// unchanged.
        /// </summary>
        public static string GetName(object operation)
        {
            var type = operation.GetType().Name;

            if (type.ToLower().EndsWith("operation"))
            {
                type = type.Remove(type.Length - "operation".Length);
            }

            return type ?? "";
        }
    }
}
