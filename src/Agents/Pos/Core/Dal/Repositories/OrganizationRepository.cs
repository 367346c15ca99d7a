/*
 * Treats the organization table as holding one row. Each write removes whatever row FirstOrDefault
 * finds and adds the given one in the same SaveChanges. GetOrNull reads that row and reports no
 * organization when the row is missing or has no external id. Add refuses to write when any row
 * already exists.
 */
using System;
using System.Linq;
using Agents.Pos.Core.Dal;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.StoredItems;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class OrganizationRepository : IOrganizationRepository
    {
        private readonly DbContextFactory contextFactory;

        public OrganizationRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        public void AddOrUpdate(string externalId, string password)
        {
            // The existing row is read in one context and written through another, and a fresh
            // item is used when there is none.
            var organization = GetStoredOrNull() ?? new OrganizationStoredItem();
            organization.ExternalId = externalId;
            organization.Password = password;
            AddOrUpdate(organization);
        }

        public void AddOrUpdate(Organization organization)
        {
            AddOrUpdate(organization.StoredItem);
        }

        private void AddOrUpdate(OrganizationStoredItem stored)
        {
            using (var context = this.contextFactory.Create("AddOrUpdate"))
            {
                // Only the first row is removed before the new one is added, so a single stored
                // row is replaced.
                var existing = context.Organization.FirstOrDefault();
                if (existing != null)
                    context.Organization.Remove(existing);
                context.Organization.Add(stored);
                context.SaveChanges();
            }
        }

        private OrganizationStoredItem GetStoredOrNull()
        {
            using (var context = this.contextFactory.Create("GetStoredOrNull"))
            {
                var found = context.Organization
                                   .FirstOrDefault();
                return found;
            }
        }

        public Organization GetOrNull()
        {
            var stored = GetStoredOrNull();
            // A row whose ExternalId is null counts as no organization.
            if (stored?.ExternalId == null)
                return null;
            return new Organization(stored);
        }

        public void Add(string externalId, string password)
        {
            // This check looks at any stored row, so a row with a null ExternalId still blocks Add
            // even though GetOrNull returns null for it.
            if (this.GetStoredOrNull() != null)
                throw new InvalidOperationException("Organization already exist");
            this.AddOrUpdate(new OrganizationStoredItem()
            {
                ExternalId = externalId,
                Password = password
            });
        }
    }
}
