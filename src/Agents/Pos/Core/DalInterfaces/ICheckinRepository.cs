/*
 * Records check-ins per order: one call can register several order ids, and each id can be
 * queried.
 */
using System;

namespace Agents.Pos.Core.DalInterfaces
{
    public interface ICheckinRepository
    {
        void RegistrateCheckin(params Guid[] orderIds);
        bool HasCheckin(Guid orderId);
    }
}
