/*
 * Fluent extension methods that prepare a POS operation before it runs, each returning an
 * operation so calls can be chained. WithTerminalInfo and WithGlobalRequestId also write to the
 * static CurrentRequestContext as a side effect, so the context reflects whichever call ran last.
 * WithGlobalRequestId returns a new decorator rather than the original operation. The decorator
 * forwards every member to the wrapped operation and only adds its own GlobalRequestId.
 */
using Agents.Pos.Core.Operations;
using Agents.Pos.Velmerix.Bll;

namespace Agents.Pos.Velmerix.Rk.Bll.Common
{
    public static class OperationsHelper
    {
        public static IPosOperation<TReq, TResp> WithTerminalInfo<TReq, TResp>(this IPosOperation<TReq, TResp> operation, string cashStation)
        {
            // The terminal id is the restaurant id and the cash station joined by a slash, so "R1"
            // and "5" give "R1/5". The operation itself is returned unchanged.
            CurrentRequestContext.CurrentClientTerminalInfo = new TerminalInfoBuilder(VelmeRixCommon.TerminalInfo)
                .WithTerminalId(VelmeRixCommon.TerminalInfo.RestaurantId + "/" + cashStation)
                .WithProductMiddlewareVersion(VelmeRixCommon.VelmeRixVersion)
                .Build();
            return operation;
        }

        public static IPosOperation<TReq, TResp> WithGlobalRequestId<TReq, TResp>(this IPosOperation<TReq, TResp> operation, System.Guid? globalRequestId = null)
        {
            // With no id supplied, a fresh Guid is generated. A supplied id is used as is, both in
            // the context and on the decorator.
            if (globalRequestId == null)
                globalRequestId = System.Guid.NewGuid();

            CurrentRequestContext.GlobalRequestId = globalRequestId.Value;
            // Only the returned decorator exposes the id, so callers must continue the chain with
            // this return value rather than the original operation.
            return new OperationWithGlobalIdDecorator<TReq, TResp>(operation, globalRequestId.Value);
        }

        public static IPosOperation<TReq, TResp> SetAllowLocalOperation<TReq, TResp>(this IPosOperation<TReq, TResp> operation, bool isAllowLocalOperation)
        {
            operation.SetAllowDoLocal(isAllowLocalOperation);
            return operation;
        }
    }

    public class OperationWithGlobalIdDecorator<TReq, TResp> : IPosOperation<TReq, TResp>
    {
        private readonly IPosOperation<TReq, TResp> origin;

        public OperationWithGlobalIdDecorator(IPosOperation<TReq, TResp> operation, System.Guid globalRequestId)
        {
            origin = operation;
            GlobalRequestId = globalRequestId;
        }
        public string Name => origin.Name;
        /// <summary>
        /// Set once in the constructor and never changed afterwards; unlike the other members, it
        /// is not taken from the wrapped operation.
        /// </summary>
        public System.Guid? GlobalRequestId { get; private set; }
        public bool IsAllowDoLocal => origin.IsAllowDoLocal;

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            origin.SetAllowDoLocal(isAllowDoLocal);
        }
        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
            origin.Begin(sequenceNum, isServiceAvaliable);
        }
        public void Finally(System.Exception e = null)
        {
            origin.Finally(e);
        }
        public TResp DoRemote(TReq request)
        {
            return origin.DoRemote(request);
        }

        public TResp DoLocal(TReq request)
        {
            return origin.DoLocal(request);
        }
    }
}
