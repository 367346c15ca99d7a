/*
 * Keeps price limit records in SQLite through EF Core, with a new context for each call. Lookups
 * by guid or object id are case-insensitive and return the first match. Save inserts a record or
 * replaces it by Id, and RemoveAll clears the table with one raw statement.
 */
using System;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public class PriceLimitsRepository : IPriceLimitsRepository
    {
        private readonly DbContextFactory dataContextFactory;

        private const string sqlDeleteAll = "delete from price_limits";

        public PriceLimitsRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        public PriceLimitInfo Get(long id)
        {
            using (var db = dataContextFactory.Create(nameof(Get))) return db.PriceLimits.Find(id);
        }

        public PriceLimitInfo GetByGuid(string guid)
        {
            // FirstOrDefault has no ordering here, so if several rows share the guid in any letter
            // case, which one comes back is not defined. It returns null when none match.
            using (var db = dataContextFactory.Create(nameof(GetByGuid)))
                return db.PriceLimits.FirstOrDefault(pl => pl.Guid.ToUpper() == (guid == null ? null : guid.ToUpperInvariant()));
        }

        public PriceLimitInfo GetByObjectId(string objectId)
        {
            // Same case-insensitive first-match rule as GetByGuid, applied to the object id.
            using (var db = dataContextFactory.Create(nameof(GetByObjectId)))
                return db.PriceLimits.FirstOrDefault(pl => pl.ObjectId.ToUpper() == (objectId == null ? null : objectId.ToUpperInvariant()));
        }

        public void Remove(long id)
        {
            using (var db = dataContextFactory.Create(nameof(Remove)))
            {
                // A missing id is ignored without a write.
                var entity = db.PriceLimits.Find(id);
                if (entity == null) return;
                db.PriceLimits.Remove(entity);
                db.SaveChanges();
            }
        }

        public void Remove(PriceLimitInfo priceLimitInfo)
        {
            using (var db = dataContextFactory.Create(nameof(Remove)))
            {
                // Deletes by the instance's key; a key with no row makes SaveChanges throw
                // DbUpdateConcurrencyException.
                db.PriceLimits.Remove(priceLimitInfo);
                db.SaveChanges();
            }
        }

        public void RemoveAll()
        {
            // Deletes every row in one statement, with no load and no SaveChanges.
            using (var db = dataContextFactory.Create(nameof(RemoveAll)))
                db.Database.ExecuteSqlCommand(sqlDeleteAll);
        }

        public void Save(PriceLimitInfo priceLimitInfo)
        {
            using (var db = dataContextFactory.Create(nameof(Save)))
            {
                var existentTask = db.PriceLimits.Find(priceLimitInfo.Id);
                if (existentTask == null)
                {
                    db.PriceLimits.Add(priceLimitInfo);
                }
                else
                {
                    // Detach the copy Find loaded so Update can attach priceLimitInfo under the
                    // same key; otherwise EF Core would reject a second tracked instance.
                    db.Entry(existentTask).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    db.PriceLimits.Update(priceLimitInfo);
                }
                db.SaveChanges();
            }
        }
    }
}
