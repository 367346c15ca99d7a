/*
 * Promocode pool that counts codes valid up to a time, reserves one per order until a UTC
 * deadline, returns an order's reservation, adds new codes and removes expired ones.
 */
using System;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.DalInterfaces
{
    public interface IPromocodeRepository
    {
        int ActualPoolSize(DateTime? validToUtc = null);
        Promocode TryGetReserved(Guid orderId);
        Promocode TryReserve(Guid orderId, DateTime validToUtc);
        void RemoveExpiredPromocodes(DateTime validToUtc);
        int Add(ReservedPromocode[] responsePromocodes);
        void AddReserved(Guid orderId, DateTime getValidTo, Promocode promocode);
    }
}
