/*
 * Stores links between orders and fiscal cheques, each identified by guids, with one disposable
 * factory-made context per call. Three lookups compare guids case-insensitively: by fiscal cheque
 * guid, by fiscal order guid, and one that returns all links of an order. Deletion works by key,
 * by entity, or in bulk per order guid through raw SQL that runs outside change tracking. Save
 * inserts or overwrites a row by Id, and any write that changes something commits before the
 * method returns.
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
    [Obsolete("Not used at all")]
    public class OrderFiscalChequeInfoRepository : IOrderFiscalChequeInfoRepository
    {
        #region Constructor

        public OrderFiscalChequeInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        #endregion

        #region IModelRepository

        public OrderFiscalChequeInfo Get(long id)
        {
            using (var dataContext = dataContextFactory.Create("Get"))
            {
                return dataContext.OrderFiscalCheques.Find(id);
            }
        }

        #endregion

        #region Implementation

        public OrderFiscalChequeInfo GetByFiscalChequeGuid(string fiscalChequeGuid)
        {
            using (var dataContext = dataContextFactory.Create("GetByFiscalChequeGuid"))
            {
                // The column is upper-cased in SQL and the argument with ToUpperInvariant, so "ab"
                // and "AB" match, while a null argument stays null. FirstOrDefault returns one
                // unordered match if several share the guid.
                return dataContext.OrderFiscalCheques.FirstOrDefault(e =>
                    e.FiscalChequeGuid.ToUpper() == (fiscalChequeGuid == null ? null : fiscalChequeGuid.ToUpperInvariant()));
            }
        }

        public OrderFiscalChequeInfo GetByFiscalOrderGuid(string fiscalOrderGuid)
        {
            using (var dataContext = dataContextFactory.Create("GetByFiscalOrderGuid"))
            {
                // Same case-insensitive match, on the fiscal order guid.
                return dataContext.OrderFiscalCheques.FirstOrDefault(e =>
                    e.FiscalOrderGuid.ToUpper() == (fiscalOrderGuid == null ? null : fiscalOrderGuid.ToUpperInvariant()));
            }
        }

        public IList<OrderFiscalChequeInfo> GetByOrderGuid(string orderGuid)
        {
            using (var dataContext = dataContextFactory.Create("GetByOrderGuid"))
            {
                // Returns all links of the order, or an empty list when there are none.
                return dataContext.OrderFiscalCheques.Where(e =>
                    e.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant())).ToList();
            }
        }

        public void Remove(long id)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                var entity = dataContext.OrderFiscalCheques.Find(id);
                // A missing id is ignored and nothing is committed.
                if (entity == null)
                    return;
                dataContext.OrderFiscalCheques.Remove(entity);
                dataContext.SaveChanges();
            }
        }

        public void Remove(OrderFiscalChequeInfo entity)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                // The entity is attached as given and deleted by its Id without a prior lookup.
                dataContext.OrderFiscalCheques.Remove(entity);
                dataContext.SaveChanges();
            }
        }

        public void RemoveByOrderGuid(string orderGuid)
        {
            using (var dataContext = dataContextFactory.Create("RemoveByOrderGuid"))
            {
                // Executes immediately, needs no SaveChanges, and deletes every link of the order
                // whatever the case of the guid.
                dataContext.Database.ExecuteSqlCommand(sqlRemoveByOrderGuid,
                    new SqliteParameter("guid", orderGuid));
            }
        }

        public void Save(OrderFiscalChequeInfo entity)
        {
            using (var dataContext = dataContextFactory.Create("Save"))
            {
                var exist = dataContext.OrderFiscalCheques.Find(entity.Id);
                if (exist == null)
                {
                    dataContext.OrderFiscalCheques.Add(entity);
                }
                else
                {
                    // Find's tracked copy is detached first, because the context cannot track two
                    // instances with the same key when Update attaches the caller's object.
                    dataContext.Entry(exist).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    dataContext.OrderFiscalCheques.Update(entity);
                }

                dataContext.SaveChanges();
            }
        }

        #endregion

        #region Fields

        private readonly DbContextFactory dataContextFactory;
        /// <summary>
        /// Upper-casing both sides keeps this delete case-insensitive, in line with the LINQ
        /// lookups.
        /// </summary>
        private readonly string sqlRemoveByOrderGuid =
            $"delete from order_fiscal_cheques where upper(order_guid) = upper(@guid)";

        #endregion
    }
}
