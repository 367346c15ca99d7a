/*
 * Runs a POS operation remotely, and falls back to local handling when the service is reported
 * unavailable or the remote call fails in a way judged recoverable. Do samples availability once,
 * gives the operation a sequence number and calls Begin before choosing DoLocal or DoRemote. It
 * always ends with Finally, which gets the exception that escaped, or null. Local handling is used
 * only when IsAllowDoLocal is true; otherwise the remote attempt is made even when the service
 * looks unavailable, and errors are rethrown.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Agents.Pos.ApiV2.ApiClient.Exceptions;
using Newtonsoft.Json;
using TinyClient;

namespace Agents.Pos.Core.Operations
{
    public class HybridOperationExecutor : IOperationExecutor
    {
        /// <summary>
        /// HTTP statuses after which a failed remote call may be repeated locally; a
        /// TinyHttpException with any other status is rethrown.
        /// </summary>
        private static readonly HttpStatusCode[] resentableCodes =
        {
            HttpStatusCode.BadGateway,
            HttpStatusCode.ServiceUnavailable,
            HttpStatusCode.GatewayTimeout,
            HttpStatusCode.RequestTimeout,
            HttpStatusCode.ProxyAuthenticationRequired,
            HttpStatusCode.Conflict,
            HttpStatusCode.Gone
        };

        private long sequenceNum = 0;
        private readonly Func<bool> isServiceAvaliable;
        public HybridOperationExecutor(Func<bool> isServiceAvaliable)
        {
            this.isServiceAvaliable = isServiceAvaliable;
        }

        public TResponse Do<TRequest, TResponse>(IPosOperation<TRequest, TResponse> operation, TRequest request)
        {
            var isAvaliable = isServiceAvaliable.Invoke();
            // One counter is shared by all calls on this executor; Interlocked keeps the numbers
            // unique when calls run in parallel, so the first call gets 1.
            var num = Interlocked.Increment(ref sequenceNum);
            operation.Begin(num, isAvaliable);
            Exception error = null;
            try
            {
                if (!isAvaliable && operation.IsAllowDoLocal)
                {
                    return operation.DoLocal(request);
                }

                try
                {
                    return operation.DoRemote(request);
                }
                catch (Exception e) when(CanBeRetiredLocalyAfter(e))
                {
                    // Reached only when the exception filter returned true; a DoLocal failure here
                    // escapes to the outer catch and is passed to Finally like any other error.
                    if (operation.IsAllowDoLocal)
                    {
                        return operation.DoLocal(request);
                    }

                    throw;
                }
            }
            catch (Exception e)
            {
                error = e;
                throw;
            }
            finally
            {
                operation.Finally(error);
            }
        }

        private bool CanBeRetiredLocalyAfter(Exception e)
        {
            if (e is QueueBusyException)
            {
                return true;
            }

            if (e is InvalidDataException)
            {
                return true;
            }

            if (e is JsonException)
            {
                return true;
            }

            // Checked before TinyHttpException and WebException, so an exception of this type
            // yields false even if it is also one of those types.
            if (e is ServerBusinessHttpException)
            {
                return false;
            }

            if (e is TinyHttpException tinyHttpException)
            {
                return resentableCodes.Contains(tinyHttpException.Code);
            }

            if (e is WebException)
            {
                return true;
            }

            return false;
        }
    }

}
