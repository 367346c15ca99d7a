/*
 * Runs every operation through DoRemote only, with no local fallback, numbering calls with an
 * atomic per-instance counter and telling Begin the service is available; Finally gets null on
 * success, or the exception, which is then rethrown.
 */
using System;
using System.Threading;

namespace Agents.Pos.Core.Operations
{
    public class OnlineOperationExecutor : IOperationExecutor
    {
        private long num = 0;

        public TResponse Do<TRequest, TResponse>(IPosOperation<TRequest, TResponse> operation, TRequest request)
        {
            var n = Interlocked.Increment(ref num);
            operation.Begin(n, true);
            try
            {
                var res = operation.DoRemote(request);
                operation.Finally(null);
                return res;
            }
            catch (Exception e)
            {
                operation.Finally(e);
                throw;
            }
        }
    }
}
