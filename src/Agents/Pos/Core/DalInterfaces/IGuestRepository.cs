/*
 * Looks up guests by search method, returning null when none matches. One overload also reports
 * whether the match was by track number. Guests are saved through AddOrUpdate.
 */
using Agents.Pos.Core.Models;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.DalInterfaces
{
    public interface IGuestRepository
    {
        Guest GetOrNullBy(GuestSearchMethod searchMethod);
        Guest GetOrNullBy(GuestSearchMethod searchMethod, out bool? foundByTrackByNumber);

        void AddOrUpdate(Guest guest);
    }
}
