/*
 * Wraps a POS operation and writes its lifecycle to the PosApiOperation log. Begin writes a BEGIN
 * line with the operation name, sequence number, optional GlobalRequestId and service
 * availability. Finally writes an END or FAIL line with the elapsed milliseconds, and each failed
 * DoRemote or DoLocal adds an error line. With writeAllContent set, the request is also logged as
 * readable JSON once per instance, and every response is logged, each tagged with an event id. The
 * stopwatch, sequence number and request flag are instance state, so Begin must run before the
 * other calls for their lines to carry the right number.
 */
using System;
using System.Diagnostics;
using Agents.Pos.Common;
using NLog;
using NLogExtensions;

namespace Agents.Pos.Core.Operations
{
    public class OperationLogDecorator<TReq, TResp> : IPosOperation<TReq, TResp>
    {
        private readonly IPosOperation<TReq, TResp> origin;
        private readonly Func<Exception, string> errorStringBuilder;
        private readonly Logger logger = LogManager.GetLogger("PosApiOperation");
        private readonly bool writeAllContent;
        private Stopwatch sw;
        private long num;

        public OperationLogDecorator(
            IPosOperation<TReq, TResp> origin,
            bool writeAllContent
            )
        {
            // Default error text is the exception's type name in square brackets, followed by its
            // message.
            errorStringBuilder = e => "[" + e.GetType().Name + "] " + e.Message;
            this.origin = origin;
            this.writeAllContent = writeAllContent;
            
        }
        public OperationLogDecorator(
            IPosOperation<TReq, TResp> origin,
            Func<Exception, string> errorStringBuilder,
            bool writeAllContent
            )
        {
            this.origin = origin;
            this.errorStringBuilder = errorStringBuilder;
            this.writeAllContent = writeAllContent;
        }
        public string Name => origin.Name;

        public Guid? GlobalRequestId => origin.GlobalRequestId;

        public bool IsAllowDoLocal => origin.IsAllowDoLocal;


        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            origin.SetAllowDoLocal(isAllowDoLocal);
        }

        /// <summary>
        /// For example, an operation named Pay with sequence number 42 is shown as Pay(42); num
        /// stays 0 until Begin sets it.
        /// </summary>
        private string NameAndSeq => string.Format("{0}({1})", origin.Name, num);

        private string globalRequestIdString
        {
            get
            {
                if (!GlobalRequestId.HasValue)
                {
                    return string.Empty;
                }

                // Ends with a semicolon and a space so callers can concatenate it directly before
                // the next words; empty when there is no id.
                return string.Format("GlobalRequestId: {0}; ", GlobalRequestId.Value);
            }
        }

        /// <summary>
        /// Set after the first request dump and never reset. When one call makes DoRemote and then
        /// a local fallback with the same request, as HybridOperationExecutor does, the request is
        /// written only once.
        /// </summary>
        private bool wasIncomeWritten;

        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
            sw = Stopwatch.StartNew();
            num = sequenceNum;
            // Logged before origin.Begin, so the BEGIN line comes before anything the wrapped
            // operation logs while starting.
            logger.Info("-=== BEGIN " + NameAndSeq + ". " + globalRequestIdString + (isServiceAvaliable ? "Service is avaliable" : "Service is not avaliable") + "===-");
            origin.Begin(sequenceNum, isServiceAvaliable);
        }

        public TResp DoRemote(TReq request)
        {
            LogRequest(request);

            try
            {
                var resp = origin.DoRemote(request);
                LogResponse(resp);
                return resp;
            }
            catch (Exception e)
            {
                logger.Error(NameAndSeq + ". " + globalRequestIdString + "Remote call failed because of \"" + errorStringBuilder(e) + "\"");
                throw;
            }
        }

        public TResp DoLocal(TReq request)
        {
            LogRequest(request);

            try
            {
                var resp = origin.DoLocal(request);
                LogResponse(resp);
                return resp;
            }
            catch (Exception e)
            {
                logger.Error(NameAndSeq + ". " + globalRequestIdString + "Local handling failed because of \"" + errorStringBuilder(e) + "\"");
                throw;
            }
        }

        private void LogRequest(TReq request)
        {
            if (!writeAllContent)
            {
                return;
            }

            if (wasIncomeWritten)
            {
                return;
            }
            if (GlobalRequestId.HasValue)
            {
                logger
                    .WithEventId(GlobalRequestId.Value)
                    .Info($"Operation: {Name}. {globalRequestIdString}\n" + JsonHelper.SerializeForHuman(request));
            }
            else
            {
                logger
                    .WithEventId()
                    .Info("Operation: " + Name + ". " + globalRequestIdString + "\n" + JsonHelper.SerializeForHuman(request));
            }

            wasIncomeWritten = true;
        }

        private void LogResponse(TResp resp)
        {
            if (writeAllContent)
            {

                if (GlobalRequestId.HasValue)
                {
                    logger
                        .WithEventId(GlobalRequestId.Value)
                        .Info(JsonHelper.SerializeForHuman(resp));
                }
                else
                {
                    logger
                    .WithEventId()
                    .Info(JsonHelper.SerializeForHuman(resp));
                }
            }
        }

        public void Finally(Exception e = null)
        {
            // The inner Finally runs before the stopwatch stops, so the logged time includes it;
            // sw is set only by Begin, so calling Finally without a prior Begin fails on the null
            // stopwatch.
            origin.Finally(e);
            sw.Stop();
            if (e != null)
            {
                // The whole exception is formatted, including its stack trace, unlike the shorter
                // errorStringBuilder text used by DoRemote and DoLocal.
                logger.Error(string.Format("-=== FAIL {0} {1}ms: {2}  e: {3}", NameAndSeq, globalRequestIdString, sw.ElapsedMilliseconds, e));
            }
            else
            {
                logger.Info(string.Format("-=== END {0} {1}ms: {2} ===-", NameAndSeq, globalRequestIdString, sw.ElapsedMilliseconds));
            }
        }
    }
}
