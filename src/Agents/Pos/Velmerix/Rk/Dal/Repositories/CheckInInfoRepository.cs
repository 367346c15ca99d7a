/*
 * Reads and writes check-in records. Each method creates its own short-lived context from the
 * shared factory, passing its method name, and disposes it before returning. Lookups go by primary
 * key, by check-in index or by token. A write either deletes a row or inserts or updates one, and
 * any write that changes something commits with SaveChanges inside the same call, so no change
 * spans two calls. Returned objects come from a context that is already disposed, and a later Save
 * or Remove attaches them to a new one.
 */
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public class CheckInInfoRepository : ICheckInInfoRepository
    {
        private readonly DbContextFactory dataContextFactory;

        #region Constructor

        public CheckInInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        #endregion

        #region IModelRepository

        public CheckInInfo Get(long id)
        {
            using (var dataContext = dataContextFactory.Create("Get"))
            {
                return dataContext.CheckIns.Find(id);
            }
        }

        #endregion

        #region Implementation

        public CheckInInfo GetByIndex(long checkInIndex)
        {
            using (var dataContext = dataContextFactory.Create("GetByIndex"))
            {
                // FirstOrDefault gives null when no check-in has this index, and an arbitrary one,
                // with no ordering applied, if several do.
                return dataContext.CheckIns.FirstOrDefault(cii => cii.CheckInIndex == checkInIndex);
            }
        }

        public CheckInInfo GetByToken(string token)
        {
            using (var dataContext = dataContextFactory.Create("GetByToken"))
            {
                // Same lookup by token: null when nothing matches, and an unordered first match if
                // several do.
                return dataContext.CheckIns.FirstOrDefault(cii => cii.Token == token);
            }
        }

        public void Remove(long id)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                var checkInInfo = dataContext.CheckIns.Find(id);
                // A missing id is ignored, so nothing is deleted and SaveChanges is skipped.
                if (checkInInfo == null)
                    return;
                dataContext.CheckIns.Remove(checkInInfo);
                dataContext.SaveChanges();
            }
        }

        public void Remove(CheckInInfo checkInInfo)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                // There is no existence check here: the passed object is attached and marked
                // deleted as given, keyed by its Id.
                dataContext.CheckIns.Remove(checkInInfo);
                dataContext.SaveChanges();
            }
        }

        public void Save(CheckInInfo checkInInfo)
        {
            using (var dataContext = dataContextFactory.Create("Save"))
            {
                // The result of Find decides between insert and update; for example, a check-in
                // with Id 7 while row 7 is stored goes down the update branch.
                var exist = dataContext.CheckIns.Find(checkInInfo.Id);
                if (exist == null)
                {
                    dataContext.CheckIns.Add(checkInInfo);
                }
                else
                {
                    // Find left its own copy tracked, and a context tracks only one instance per
                    // key, so that copy is detached before Update attaches the caller's object.
                    // Update marks every property modified, so all columns of row 7 are
                    // overwritten.
                    dataContext.Entry(exist).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    dataContext.CheckIns.Update(checkInInfo);
                }

                dataContext.SaveChanges();
            }
        }

        #endregion
    }
}
