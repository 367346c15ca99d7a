/*
 * Contract for an operation that can run remotely or locally. Begin takes a sequence number and
 * service availability, Finally receives any exception, and a flag controls whether local
 * execution is allowed. Order-bound operations also expose an OrderId.
 */
using System;

namespace Agents.Pos.Core.Operations
{
    public interface IPosOperation<in TRequest, out TResponse>
    {
        Guid? GlobalRequestId { get; }
        string Name { get; }
        bool IsAllowDoLocal { get; } 
        void SetAllowDoLocal(bool isAllowDoLocal);

        void Begin(long sequenceNum, bool isServiceAvaliable);
        void Finally(Exception e = null);
        TResponse DoRemote(TRequest request);
        TResponse DoLocal(TRequest request);
    }

    public interface IWithOrderId
    {
        Guid OrderId { get; }
    }
}
