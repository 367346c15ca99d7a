/*
 * Counts, per order id, how many DoRemote and DoLocal calls are running at once through this
 * wrapper, and logs a warning when a second call for the same order starts while one is still
 * running. Every other member just forwards to the wrapped operation. The order id comes from the
 * request when it implements IWithOrderId; requests without it, or with a null or empty id, are
 * not tracked. Add runs before the wrapped call and Remove runs in a finally block, so the count
 * drops even when the call throws. Counts live in this instance's dictionary, so only calls made
 * through the same decorator instance are compared.
 */
using System;
using System.Collections.Concurrent;
using NLog;

namespace Agents.Pos.Core.Operations
{
    public class CheckConcurrenceForDebugDecorator<TReq, TResp> : IPosOperation<TReq, TResp>
    {
        private readonly IPosOperation<TReq, TResp> origin;
        private readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Maps an order id to the number of calls currently running for it; an entry is removed
        /// again when its count falls to zero.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, int> bag = new ConcurrentDictionary<Guid, int>();

        public CheckConcurrenceForDebugDecorator(IPosOperation<TReq, TResp> origin)
        {
            this.origin = origin;
        }

        public string Name => origin.Name;

        public Guid? GlobalRequestId => origin.GlobalRequestId;

        public bool IsAllowDoLocal => origin.IsAllowDoLocal;

        public void SetAllowDoLocal(bool isAllowDoLocal)
        {
            origin.SetAllowDoLocal(isAllowDoLocal);
        }

        public TResp DoRemote(TReq request)
        {
            var id = (request as IWithOrderId)?.OrderId;
            if (id != null) Add(id.Value);
            try
            {
                return origin.DoRemote(request);
            }
            finally
            {
                if (id != null) Remove(id.Value);
            }
        }

        public TResp DoLocal(TReq request)
        {
            var id = (request as IWithOrderId)?.OrderId;
            if (id != null) Add(id.Value);
            try
            {
                return origin.DoLocal(request);
            }
            finally
            {
                if (id != null) Remove(id.Value);
            }
        }

        private void Add(Guid orderId)
        {
            if (Guid.Empty == orderId) return;

            // Inserts 1 for a new id or atomically increments an existing count. For example, two
            // overlapping calls for one order give 1 and then 2, and the second logs a warning
            // with Count: 2.
            var c = bag.AddOrUpdate(orderId, id => 1, (id, i) => i + 1);
            if (c > 1)
            {
                logger.Warn("Conncurrent collision for order " + orderId + ". Count: " + c);
            }
        }

        private void Remove(Guid orderId)
        {
            if (Guid.Empty == orderId) return;
            // Decrements atomically without going below zero; for an id that is missing, the entry
            // is created with 0 and then removed just below.
            var i = bag.AddOrUpdate(orderId, id => 0, (id, _) => Math.Max(0, _ - 1));

            if (i == 0)
            {
                int i2;
                bag.TryRemove(orderId, out i2);
                // Another thread may increment the entry between the decrement and TryRemove; when
                // the removed count is above zero, Add puts the order back in the dictionary.
                if (i2 > 0) Add(orderId);
            }
        }

        public void Begin(long sequenceNum, bool isServiceAvaliable)
        {
            origin.Begin(sequenceNum, isServiceAvaliable);
        }

        public void Finally(Exception e = null)
        {
            origin.Finally(e);
        }
    }
}
