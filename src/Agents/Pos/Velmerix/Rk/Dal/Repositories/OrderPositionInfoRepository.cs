/*
 * Persists order positions in SQLite through Entity Framework Core. Each call gets a short-lived
 * context from the shared factory and disposes it before returning, so every entity it returns is
 * untracked. Any later write must pass that entity back to a method here. Lookups by order, cheque
 * or precheque key match case-insensitively by upper-casing both the column and the argument. Bulk
 * deletes and the bulk flag update run raw SQL that takes effect at once without loading rows.
 * Single-entity writes go through the change tracker and SaveChanges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;

using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public partial class OrderPositionInfoRepository : IOrderPositionInfoRepository
    {
        /// <summary>
        /// Receives the calling method's name on each Create call; no context is kept between
        /// calls.
        /// </summary>
        private readonly DbContextFactory dataContextFactory;

        private readonly string sqlRemovePositionsByPrechequeGuid = "delete from order_positions where upper(precheque_guid) = upper(@guid)";
        private readonly string sqlRemovePositionsByChequeGuid = "delete from order_positions where upper(cheque_guid) = upper(@guid)";
        private readonly string sqlRemovePositionsByOrderGuid = "delete from order_positions where upper(order_guid) = upper(@guid)";
        private readonly string sqlUpdateChequeCheckAllPositions = "update order_positions set cheque_checked = @cheque_checked where upper(order_guid) = upper(@guid)";

        public OrderPositionInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }


        public OrderPositionInfo Get(long id)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Get))) return rk6Repo.OrderPositions.Find(id);
        }

        public IList<OrderPositionInfo> GetByChequeGuid(string chequeGuid)
        {
            // The argument is upper-cased in .NET before the query runs, and a null argument is
            // passed on as null instead of throwing on ToUpperInvariant. No match gives an empty
            // list.
            using (var rk6Repo = dataContextFactory.Create(nameof(GetByChequeGuid)))
                return rk6Repo.OrderPositions.Where(e => e.ChequeGuid.ToUpper() == (chequeGuid == null ? null : chequeGuid.ToUpperInvariant())).ToList();
        }

        public OrderPositionInfo GetByGuid(string guid)
        {
            // SingleOrDefault returns null for no match and throws InvalidOperationException if
            // two rows hold the same guid in any letter case.
            using (var rk6Repo = dataContextFactory.Create(nameof(GetByGuid)))
                return rk6Repo.OrderPositions.SingleOrDefault(e => e.Guid.ToUpper() == (guid == null ? null : guid.ToUpperInvariant()));
        }

        public IList<OrderPositionInfo> GetByOrderGuid(string orderGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(GetByOrderGuid)))
                return rk6Repo.OrderPositions.Where(e => e.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant())).ToList();
        }

        public IList<OrderPositionInfo> GetByPrechequeGuid(string prechequeGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(GetByPrechequeGuid)))
                return rk6Repo.OrderPositions.Where(e => e.PrechequeGuid.ToUpper() == (prechequeGuid == null ? null : prechequeGuid.ToUpperInvariant())).ToList();
        }

        public OrderPositionInfo GetByUni(string orderGuid, int uni)
        {
            // A position is picked by its order key plus Uni. A null orderGuid is tolerated as in
            // the other lookups, and two rows for the same pair make SingleOrDefault throw.
            using (var rk6Repo = dataContextFactory.Create(nameof(GetByUni)))
                return rk6Repo.OrderPositions.SingleOrDefault(e => e.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant()) && e.Uni == uni);
        }

        public void Remove(long id)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Remove)))
            {
                // A missing id is ignored: Find returns null and the method exits without a write.
                var entity = rk6Repo.OrderPositions.Find(id);
                if (entity == null) return;
                rk6Repo.OrderPositions.Remove(entity);
                rk6Repo.SaveChanges();
            }
        }

        public void Remove(OrderPositionInfo orderPosition)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Remove)))
            {
                // Remove attaches the untracked instance as Deleted, and SaveChanges deletes by
                // its key. If no row has that key, EF Core reports zero affected rows as a
                // DbUpdateConcurrencyException.
                rk6Repo.OrderPositions.Remove(orderPosition);
                rk6Repo.SaveChanges();
            }
        }

        public void RemovePositions(IList<OrderPositionInfo> positions)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(RemovePositions)))
            {
                rk6Repo.OrderPositions.RemoveRange(positions);
                rk6Repo.SaveChanges();
            }
        }

        public void RemovePositionsByChequeGuid(string chequeGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(RemovePositionsByChequeGuid)))
            {
                // ExecuteSqlCommand runs at once and needs no SaveChanges. The affected-row count
                // is discarded, so zero matches is not an error.
                rk6Repo.Database.ExecuteSqlCommand( sqlRemovePositionsByChequeGuid, new SqliteParameter("guid", chequeGuid));
            }
        }

        public bool HasPrechequePositions(string orderGuid, bool isPrechequeChecked)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(HasPrechequePositions)))
            {
                // Returns true when at least one position of the order has the given precheque
                // flag. For example, passing false asks whether any position is still unchecked.
                return rk6Repo.OrderPositions.Any(op => op.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant())
                    && op.IsPrechequeChecked == isPrechequeChecked);
            }
        }

        public bool HasChequePositions(string orderGuid, bool isChequeChecked)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(HasChequePositions)))
            {
                return rk6Repo.OrderPositions.Any(op => op.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant())
                    && op.IsChequeChecked == isChequeChecked);
            }
        }

        public bool HasPositions(string orderGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(HasPositions)))
            {
                return rk6Repo.OrderPositions.Any(op => op.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant()));
            }
        }

        public void RemovePositionsByOrderGuid(string orderGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(RemovePositionsByOrderGuid)))
            {
                rk6Repo.Database.ExecuteSqlCommand(sqlRemovePositionsByOrderGuid, new SqliteParameter("guid", orderGuid));
            }
        }

        public void RemovePositionsByPrechequeGuid(string prechequeGuid)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(RemovePositionsByPrechequeGuid)))
            {
                rk6Repo.Database.ExecuteSqlCommand(sqlRemovePositionsByPrechequeGuid, new SqliteParameter("guid", prechequeGuid));
            }
        }


        public void Save(OrderPositionInfo orderPosition)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(Save)))
            {
                // Find loads the stored row into this context so the branch can tell an insert
                // from an update.
                var entity = rk6Repo.OrderPositions.Find(orderPosition.Id);
                if (entity == null)
                {
                    rk6Repo.OrderPositions.Add(orderPosition);
                }
                else
                {
                    // Detaching the copy that Find loaded frees its key; otherwise Update would
                    // fail with two tracked instances sharing one key. Update then marks every
                    // property of the caller's instance as modified.
                    rk6Repo.Entry(entity).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    rk6Repo.OrderPositions.Update(orderPosition);
                }
                rk6Repo.SaveChanges();
            }
        }

        public void SavePositions(IList<OrderPositionInfo> positions)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(SavePositions)))
            using (var trans = rk6Repo.Database.BeginTransaction())
            {
                foreach (var position in positions)
                {
                    // Unlike Save, the choice rests on Id alone with no lookup: an Id of 0 or
                    // below means insert, and any positive Id means update that row.
                    if (position.Id > 0)
                    {
                        rk6Repo.OrderPositions.Update(position);
                    }
                    else
                    {
                        rk6Repo.OrderPositions.Add(position);
                    }
                }
                // If SaveChanges throws, Commit is skipped and disposing the transaction rolls it
                // back, so no position from the list is written.
                rk6Repo.SaveChanges(true);
                trans.Commit();
            }
        }

        public void ChequeCheckAllPositions(string orderGuid, bool isChequeChecked)
        {
            using (var rk6Repo = dataContextFactory.Create(nameof(ChequeCheckAllPositions)))
            {
                // Sets the cheque flag on every position of the order in one statement, whatever
                // its current value.
                rk6Repo.Database.ExecuteSqlCommand(sqlUpdateChequeCheckAllPositions,
                    new SqliteParameter("cheque_checked", isChequeChecked),
                    new SqliteParameter("guid", orderGuid));
            }
        }

    }
}
