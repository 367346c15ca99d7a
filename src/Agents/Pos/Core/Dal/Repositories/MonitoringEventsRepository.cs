/*
 * Keeps metric JSON strings as rows in a queue-like table. Add appends rows, Get reads the
 * lowest-Id rows and Remove deletes the lowest-Id rows. Each call opens and disposes its own
 * context from the factory, tagged with the operation name.
 */
using System.Linq;
using Agents.Pos.Core.Dal.StoredItems;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class MonitoringEventsRepository : IMonitoringEventsRepository
    {
        private readonly DbContextFactory contextFactory;

        public MonitoringEventsRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        public string[] Get(int count)
        {
            using (var context = this.contextFactory.Create("Get"))
            {
                // Ordering and Take run in the query, and AsEnumerable moves only the Json
                // projection into memory, so at most count rows are loaded.
                return context.Metrics
                              .OrderBy(e => e.Id)
                              .Take(count)
                              .AsEnumerable()
                              .Select(s => s.Json)
                              .ToArray();
            }
        }

        public void Add(params string[] jsons)
        {
            // An empty call returns before any context is opened, so nothing is written.
            if (!jsons.Any())
            {
                return;
            }

            using (var context = this.contextFactory.Create("Add"))
            {
                var events = jsons.Select(j => new MetricStoredItem
                {
                    Json = j
                });
                context.AddRange(events);
                context.SaveChanges();
            }
        }

        public void Remove(int count)
        {
            using (var context = this.contextFactory.Create("Remove"))
            {
                // This uses the same Id ordering as Get, so Remove(n) after Get(n) deletes the
                // rows just read, provided no lower-Id rows appeared in between.
                var events = context.Metrics.OrderBy(e => e.Id)
                                    .Take(count);

                context.Metrics.RemoveRange(events);
                context.SaveChanges();
            }
        }
    }
}
