/*
 * Stores push-discount tasks in SQLite through EF Core, with one context per call. GetNext lets a
 * caller walk the table in Id order one task at a time, each step opening its own context. Tasks
 * can be deleted singly, or all at once for an order by raw SQL.
 */
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;

using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public class PushDiscountTaskInfoRepository : IPushDiscountTaskInfoRepository
    {
        private readonly DbContextFactory dataContextFactory;

        private readonly string sqlRemoveByOrderGuid = "delete from push_discount_tasks where upper(order_guid) = upper(@guid)";

        public PushDiscountTaskInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        public PushDiscountTaskInfo Get(long id)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Get))) return rk6Repo.PushDiscountTasks.Find(id);
        }

        public PushDiscountTaskInfo GetNext(long id)
        {
            // Returns the task with the smallest Id at or above id, or null. With Ids 3, 7 and 9,
            // GetNext(4) and GetNext(7) both return 7, so a caller stepping through must pass the
            // last Id plus one to move on.
            using (var db = dataContextFactory.Create(nameof(GetNext)))
                return db.PushDiscountTasks.OrderBy(pdt => pdt.Id).FirstOrDefault(pdt => pdt.Id >= id);
        }

        public IList<PushDiscountTaskInfo> GetAll()
        {
            // Loads the whole table into memory; an empty table gives an empty list.
            using (var rk6Repo = dataContextFactory.Create(nameof(GetAll)))
                return rk6Repo.PushDiscountTasks.ToList();
        }

        
        public void Save(PushDiscountTaskInfo pushDiscountTaskInfo)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Save)))
            {
                // Find tells an insert from an update by the task's Id.
                var entity = rk6Repo.PushDiscountTasks.Find(pushDiscountTaskInfo.Id);
                if (entity == null)
                {
                    rk6Repo.PushDiscountTasks.Add(pushDiscountTaskInfo);
                }
                else
                {
                    // Detach the copy Find loaded so Update can track the caller's instance under
                    // the same key.
                    rk6Repo.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    rk6Repo.PushDiscountTasks.Update(pushDiscountTaskInfo);
                }
                rk6Repo.SaveChanges();
            }
        }

        public void Remove(long id)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Remove)))
            {
                var entity = rk6Repo.PushDiscountTasks.Find(id);
                // A missing id is ignored without a write.
                if (entity == null) return;
                rk6Repo.PushDiscountTasks.Remove(entity);
                rk6Repo.SaveChanges();
            }
        }

        public void Remove(PushDiscountTaskInfo pushDiscountTaskInfo)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Remove)))
            {
                // Deletes by key; a key with no row makes SaveChanges throw
                // DbUpdateConcurrencyException.
                rk6Repo.PushDiscountTasks.Remove(pushDiscountTaskInfo);
                rk6Repo.SaveChanges();
            }
        }

        public void RemoveByOrderGuid(string orderGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(RemoveByOrderGuid)))
            {
                // Deletes every task of the order at once, matching the order key
                // case-insensitively, with no SaveChanges.
                rk6Repo.Database.ExecuteSqlCommand(sqlRemoveByOrderGuid, new SqliteParameter("guid", orderGuid));
            }
        }
    }
}
