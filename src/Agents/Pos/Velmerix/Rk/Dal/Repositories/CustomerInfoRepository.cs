/*
 * Persists customer records tied to orders, using one fresh factory-made context per call that is
 * disposed before the method returns. Single-row lookups go by key, card number, credential or
 * hash. Order-wide operations read or delete all customers that share an order guid: reads go
 * through LINQ, and deletes go through raw SQL that runs at once and bypasses change tracking.
 * Save and both Remove overloads commit before returning whenever they change anything.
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
    public class CustomerInfoRepository : ICustomerInfoRepository
    {
        #region Constructor

        public CustomerInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        #endregion

        #region IModelRepository

        public CustomerInfo Get(long id)
        {
            using (var dataContext = dataContextFactory.Create("Get"))
            {
                return dataContext.Customers.Find(id);
            }
        }

        #endregion

        #region Implementation

        public CustomerInfo GetByCardNumber(long cardNumber)
        {
            using (var dataContext = dataContextFactory.Create("GetByCardNumber"))
            {
                // SingleOrDefault returns null on no match but throws if two customers share the
                // card number, so the number must be unique.
                return dataContext.Customers.SingleOrDefault(ci => ci.CardNumber == cardNumber);
            }
        }

        public CustomerInfo GetByCredential(string credential)
        {
            using (var dataContext = dataContextFactory.Create("GetByCredential"))
            {
                // Credentials are matched exactly; a duplicate credential makes SingleOrDefault
                // throw.
                return dataContext.Customers.SingleOrDefault(ci => ci.Credential == credential);
            }
        }

        public CustomerInfo GetByHash(int hash)
        {
            using (var dataContext = dataContextFactory.Create("GetByHash"))
            {
                // Several rows may share a hash, and the one with the latest RecordDate wins. For
                // example, records from two dates give the later one, and no match gives null.
                return dataContext.Customers.Where(ci => ci.Hash == hash).OrderByDescending(ci => ci.RecordDate).FirstOrDefault();
            }
        }

        public void Remove(long id)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                var customer = dataContext.Customers.Find(id);
                // A missing id is ignored, and no SaveChanges runs.
                if (customer == null)
                    return;
                dataContext.Customers.Remove(customer);
                dataContext.SaveChanges();
            }
        }

        public void Remove(CustomerInfo customer)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                // The caller's object is attached and deleted by its Id with no lookup first.
                dataContext.Customers.Remove(customer);
                dataContext.SaveChanges();
            }
        }

        public void RemoveAllByOrderGuid(string orderGuid)
        {
            using (var dataContext = dataContextFactory.Create("RemoveAllByOrderGuid"))
            {
                // The raw delete runs immediately and needs no SaveChanges. It removes every
                // customer of the order whatever the guid's case, and the SqliteParameter named
                // guid binds to @guid in the SQL text.
                dataContext.Database.ExecuteSqlCommand(sqlRemoveAllByOrderGuid,
                    new SqliteParameter("guid", orderGuid));
            }
        }

        public void RemoveAllByOrderGuidWoAnonymous(string orderGuid)
        {
            using (var dataContext = dataContextFactory.Create("RemoveAllByOrderGuidWoAnonymous"))
            {
                // This is the same delete, but it keeps rows whose anonymous_ma_flag is 1. Because
                // NULL != 1 is not true in SQL, rows whose flag is NULL are kept as well.
                dataContext.Database.ExecuteSqlCommand(sqlRemoveAllByOrderGuidWoAnonymous,
                    new SqliteParameter("guid", orderGuid));
            }
        }

        public IList<CustomerInfo> GetListByOrderGuid(string orderGuid)
        {
            using (var dataContext = dataContextFactory.Create("GetListByOrderGuid"))
            {
                // Both sides are upper-cased so case does not matter: the column through ToUpper,
                // which is translated to SQL, and the argument through ToUpperInvariant. A null
                // argument is passed through instead of being dereferenced, and no match gives an
                // empty list.
                return dataContext.Customers.Where(c =>
                    c.OrderGuid.ToUpper() == (orderGuid == null ? null : orderGuid.ToUpperInvariant())).ToList();
            }
        }


        public void Save(CustomerInfo customer)
        {
            using (var dataContext = dataContextFactory.Create("Save"))
            {
                var exist = dataContext.Customers.Find(customer.Id);
                if (exist == null)
                {
                    dataContext.Customers.Add(customer);
                }
                else
                {
                    // The copy loaded by Find is detached so that Update can track the caller's
                    // instance under the same key without a conflict.
                    dataContext.Entry(exist).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    dataContext.Customers.Update(customer);
                }

                dataContext.SaveChanges();
            }
        }

        #endregion

        #region Fields

        private readonly DbContextFactory dataContextFactory;
        private readonly string sqlRemoveAllByOrderGuid = $"delete from customers where upper(order_guid) = upper(@guid)";
        private readonly string sqlRemoveAllByOrderGuidWoAnonymous = $"delete from customers where upper(order_guid) = upper(@guid) and anonymous_ma_flag != 1";

        #endregion
    }
}
