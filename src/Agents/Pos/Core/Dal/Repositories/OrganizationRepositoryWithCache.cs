using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Models;

namespace Agents.Pos.Core.Dal.Repositories
{
    /// <summary>
    /// Keeps the organization read from the origin repository until it is written again.
    /// </summary>
    public class OrganizationRepositoryWithCache : IOrganizationRepository
    {
        private readonly IOrganizationRepository origin;
        private readonly object syncRoot = new object();
        private Organization cached;

        public OrganizationRepositoryWithCache(IOrganizationRepository origin)
        {
            this.origin = origin;
        }

        public void AddOrUpdate(string externalId, string password)
        {
            lock (syncRoot)
            {
                origin.AddOrUpdate(externalId, password);
                cached = null;
            }
        }

        public void AddOrUpdate(Organization organization)
        {
            lock (syncRoot)
            {
                origin.AddOrUpdate(organization);
                cached = null;
            }
        }

        public Organization GetOrNull()
        {
            lock (syncRoot)
            {
                return cached ?? (cached = origin.GetOrNull());
            }
        }
    }
}
