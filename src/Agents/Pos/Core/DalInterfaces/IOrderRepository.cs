/*
 * Order persistence: lookup, get-or-create that reports whether the order is new, save, and a
 * purge of expired finished orders that reports the deleted row count.
 */
using System;
using Agents.Pos.Core.Models;

namespace Agents.Pos.Core.DalInterfaces
{
    public interface IOrderRepository
    {
        Order GetOrNull(Guid orderId);
        Order GetOrCreate(Guid orderId, out bool isNew);
        void AddOrUpdate(Order order); 
        void DeleteExpiredFinishedOrders(TimeSpan expirationTimeSpan, out int affectedRows);
    }
}
