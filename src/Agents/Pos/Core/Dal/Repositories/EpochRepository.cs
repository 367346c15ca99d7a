/*
 * Reads and writes the sync position kept in the database. The position is the epoch number from a
 * single epoch row plus the highest small-data and large-data revisions across all guests. Each
 * call uses its own short-lived context.
 */
using Agents.Pos.Offliner;
using Agents.Pos.Core.Dal.StoredItems;
using System.Linq;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class EpochRepository : IEpochRepository
    {
        private readonly DbContextFactory contextFactory;

        public EpochRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        /// <summary>
        /// Returns 0 for any part that has no data. The epoch number is 0 when the table is empty.
        /// Each revision is 0 when there are no guests, because the nullable cast makes Max return
        /// null instead of throwing on an empty set.
        /// </summary>
        public Epoch Get()
        {
            using (var context = contextFactory.Create())
            {
                var epoch = context.Epochs.FirstOrDefault();
                var largeRevision = context.Guests.Max(g => (long?) g.LargeDataRevision) ?? 0;
                var smallRevision = context.Guests.Max(g => (long?) g.SmallDataRevision) ?? 0;

                return new Epoch(epoch?.EpochNum ?? 0, smallRevision, largeRevision);
            }
        }

        /// <summary>
        /// Works as an upsert on the first epoch row: it inserts a row when the table is empty and
        /// overwrites its number otherwise.
        /// </summary>
        public void Update(int epochNumber)
        {
            using (var context = contextFactory.Create())
            {
                var epoch = context.Epochs.FirstOrDefault();

                if (epoch == null)
                {
                    context.Epochs.Add(new EpochStoredInfo {EpochNum = epochNumber});
                }
                else
                {
                    epoch.EpochNum = epochNumber;
                    context.Epochs.Update(epoch);
                }

                context.SaveChanges();
            }
        }
    }
}
