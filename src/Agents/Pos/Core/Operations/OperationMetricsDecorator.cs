/*
 * Wraps an IPosOperation, forwards every call to it, and records the timing, the execution mode,
 * the order id and any exception along the way. Finally then builds one MetricEvent from that data
 * and hands it to MetricSender. Begin must run before Finally, because it starts the stopwatch and
 * sets the begin time. All of this state is kept in fields between calls, so overlapping
 * executions on one instance would mix their values.
 */
using System;
using System.Diagnostics;
using System.Text;
using Agents.Pos.Core.Metrics;

namespace Agents.Pos.Core.Operations
{
    public class OperationMetricsDecorator<TReq, TResp> : IPosOperation<TReq, TResp>
    {
        private readonly IPosOperation<TReq, TResp> origin;
        private readonly MetricSender sender;
        private Stopwatch sw;
        private DateTime beginTime;
        private Exception remoteException;
        /// <summary>
        /// This stays as SwitchedToLocal if neither DoRemote nor DoLocal runs.
        /// </summary>
        private ExecutionMode mode = ExecutionMode.SwitchedToLocal;
        private Guid? orderId;

        public OperationMetricsDecorator(IPosOperation<TReq, TResp> origin, MetricSender sender)
        {
            this.origin = origin;
            this.sender = sender;
        }

        public string Name => origin.Name;

        public Guid? GlobalRequestId => origin.GlobalRequestId;

        public bool IsAllowDoLocal => origin.IsAllowDoLocal;

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            origin.SetAllowDoLocal(isAllowDoLocal);
        }

        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
            beginTime = DateTime.Now;
            sw = Stopwatch.StartNew();
            origin.Begin(sequenceNum, isServiceAvaliable);
        }

        /// <summary>
        /// The order id is taken from the request, or from the result when the request has none. An
        /// exception is saved for the metric and rethrown with its original stack trace.
        /// </summary>
        public TResp DoRemote(TReq request)
        {
            orderId = GetOrderIdOrNull(request);
            mode = ExecutionMode.Remote;
            try
            {
                var result = origin.DoRemote(request);
                if (orderId == null)
                {
                    orderId = GetOrderIdOrNull(result);
                }

                return result;
            }
            catch (Exception e)
            {
                remoteException = e;
                throw;
            }
        }

        public TResp DoLocal(TReq request)
        {
            orderId = GetOrderIdOrNull(request);
            // Mode becomes RemoteAndLocal when a remote attempt came first, and Local otherwise.
            mode = mode == ExecutionMode.Remote ? ExecutionMode.RemoteAndLocal : ExecutionMode.Local;
            var result = origin.DoLocal(request);
            if (orderId == null)
            {
                orderId = GetOrderIdOrNull(result);
            }

            return result;
        }

        /// <summary>
        /// The wrapped Finally runs before the stopwatch stops, so the measured duration includes
        /// it. An exception passed in takes priority over one saved from DoRemote, and any
        /// exception raises the level from Debug to Error.
        /// </summary>
        public void Finally(Exception e = null)
        {
            origin.Finally(e);
            sw.Stop();

            var exceptionOrNull = e ?? remoteException;
            // MetricEvent throws for dates more than ten years in the past, so an unset beginTime
            // would fail here.
            var @event = new MetricEvent(beginTime)
            {
                Origin = "OperationMetricsDecorator",
                DurationMs = (int) sw.ElapsedMilliseconds,
                MetricLevel = exceptionOrNull == null ? MetricLevel.Debug : MetricLevel.Error,
                Type = origin.Name,
                Mode = mode,
                OrderId = orderId?.ToString()
            };

            if (exceptionOrNull != null)
            {
                @event.ErrorType = GetHumanizeTypeNameOrNull(exceptionOrNull.GetType());
                @event.StackOrNull = exceptionOrNull.StackTrace;
                @event.HttpStatusCode = GetStatusCodeIfItIs(exceptionOrNull);
            }

            if (mode == ExecutionMode.SwitchedToLocal && remoteException != null)
                @event.AdditionalInfo = "Switched because of " + remoteException.Message;

            sender.Send(@event);
        }

        /// <summary>
        /// An empty GUID is treated as no order id, which lets DoRemote and DoLocal fall back to
        /// the result.
        /// </summary>
        private Guid? GetOrderIdOrNull(object val)
        {
            if (val is IWithOrderId req)
            {
                var orderId = req.OrderId;
                return orderId == Guid.Empty ? null : (Guid?) orderId;
            }

            return null;
        }

        /// <summary>
        /// Only TinyHttpException carries an HTTP code. Other exceptions give null.
        /// </summary>
        private static int? GetStatusCodeIfItIs(Exception ex)
        {
            if (ex is TinyClient.TinyHttpException tinyHttpException)
            {
                return (int) tinyHttpException.Code;
            }

            return null;
        }

        /// <summary>
        /// Types that are not open generic definitions return their plain Name. Generic definitions
        /// drop the backtick suffix and list their argument names, each followed by a space. For
        /// example, a definition named Foo`2 with arguments T1 and T2 becomes "Foo&lt;T1 T2 &gt;".
        /// </summary>
        private static string GetHumanizeTypeNameOrNull(Type type)
        {
            if (type == null)
                return null;
            if (!type.IsGenericTypeDefinition)
                return type.Name;

            var definition = type.GetGenericTypeDefinition();

            var stringBuilder = new StringBuilder(definition.Name.Remove(definition.Name.IndexOf('`')));
            stringBuilder.Append("<");

            var genericArguments = definition.GetGenericArguments();
            foreach (var t in genericArguments)
                stringBuilder.Append(GetHumanizeTypeNameOrNull(t) + " ");
            stringBuilder.Append(">");
            return stringBuilder.ToString();
        }
    }
}
