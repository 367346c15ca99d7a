/*
 * Records which orders have had a checkin and answers whether a given order has one. Order ids are
 * stored as GUID strings. Each call opens and disposes its own context from the factory.
 */
using Agents.Pos.Core.DalInterfaces;
using NLog;
using System;
using System.Linq;
using Agents.Pos.Core.Dal.StoredItems;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class CheckinRepository : ICheckinRepository
    {
        private readonly DbContextFactory contextFactory;

        public CheckinRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        /// <summary>
        /// Adds a checkin row for each given order id that is not already stored. Except also
        /// removes duplicates: passing [A, A, B] when B already exists inserts only A. If nothing
        /// is new, nothing is saved.
        /// </summary>
        public void RegistrateCheckin(params Guid[] orderIds)
        {
            using (var context = contextFactory.Create())
            {
                // Loads every stored OrderId into memory so the set difference runs client-side.
                var existings = context.CheckinFacts.Select(c => c.OrderId.ToString()).ToArray();
                var newEntities = orderIds
                    .Select(o => o.ToString())
                    .Except(existings)
                    .Select(s => new CheckinStoredItem {OrderId = s, Created = DateTime.Now}).ToArray();

                if (!newEntities.Any())
                    return;
                
                context.CheckinFacts.AddRange(newEntities);
                context.SaveChanges();
            }
        }

        public bool HasCheckin(Guid orderId)
        {
            var id = orderId.ToString();
            using (var context = contextFactory.Create())
            {
                // Compares against the same ToString form used when checkins are written.
                return context.CheckinFacts.Any(c => c.OrderId == id);
            }
        }
    }
}
