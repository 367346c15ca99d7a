/*
 * Stores the single organization record, either whole or as an external id and password, and
 * returns it or null.
 */
using Agents.Pos.Core.Models;

namespace Agents.Pos.Core.DalInterfaces
{
    public interface IOrganizationRepository
    {
        void AddOrUpdate(string externalId, string password);
        void AddOrUpdate(Organization organization);
        Organization GetOrNull();
    }
}
