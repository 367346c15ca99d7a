/*
 * Wraps another executor, and when its Do throws, logs the wrapped executor's type name with the
 * full exception text before rethrowing with throw, which keeps the original stack trace; results
 * pass through unchanged.
 */
using System;
using NLog;

namespace Agents.Pos.Core.Operations
{
    public class LogErrorOperationExecutorDecorator : IOperationExecutor
    {
        private readonly IOperationExecutor origin;

        public LogErrorOperationExecutorDecorator(IOperationExecutor origin)
        {
            this.origin = origin;
        }
        public TResponse Do<TRequest, TResponse>(IPosOperation<TRequest, TResponse> operation, TRequest request)
        {
            try
            {
                return origin.Do(operation, request);
            }
            catch (Exception e)
            {
                LogManager
                    .GetCurrentClassLogger()
                    .Error($"{origin.GetType().Name} falls with exception: {e}");
                throw;
            }
        }
    }
}
