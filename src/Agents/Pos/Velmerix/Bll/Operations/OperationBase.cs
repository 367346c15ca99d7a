/*
 * Shared base for the batch-sender operations. It holds the sender that subclasses call, reports a
 * name computed from the instance, and keeps a flag allowing the local path, which starts as true.
 * Begin and Finally are empty here, so subclasses get no setup or cleanup from them.
 */
using System;
using NLog;
using Agents.Pos.ApiV2.ApiClient.Batching;
using Agents.Pos.Core.Operations;

namespace Agents.Pos.Velmerix.Bll.Operations
{
    public abstract class OperationBase<TRequest, TResponse> : IPosOperation<TRequest, TResponse>
    {
        protected readonly BatchSender Sender;

        protected OperationBase(BatchSender sender)
        {
            Sender = sender;
        }

        public string Name
        {
            get { return OperationsHelper.GetName(this); }
        }

        public bool IsAllowDoLocal { get; private set; } = true;

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            IsAllowDoLocal = isAllowDoLocal;
        }

        public abstract TResponse DoRemote(TRequest request);

        public abstract TResponse DoLocal(TRequest request);

        public Guid? GlobalRequestId { get; set; }

        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
        }

        public void Finally(Exception e = null)
        {
        }

        /// <summary>
        /// Logs at debug level under the runtime type's full name and then always throws. The
        /// TResponse return type only lets a subclass write "return ThrowServiceUnavaliable()"; the
        /// method never actually returns.
        /// </summary>
        protected TResponse ThrowServiceUnavaliable()
        {
            LogManager.GetLogger(GetType().FullName).Debug("Service Unavailable. Synchronous operation can not be performed.");
            throw new ServiceUnavailableException();
        }
    }
}
