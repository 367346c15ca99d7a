/*
 * Loads and saves orders, opening and disposing a factory-made context for every call so that no
 * tracked state survives between calls. Orders can be read by key, by guid, by number, or as a
 * list filtered by cheque state. Remove and Save commit within the call, and Save chooses insert
 * or update by whether the Id already exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Agents.Pos.Velmerix.Rk.Bll.Repositories;

namespace Agents.Pos.Velmerix.Rk.Dal.Repositories
{
    public class OrderInfoRepository : IOrderInfoRepository
    {
        private readonly DbContextFactory dataContextFactory;

        #region Constructor

        public OrderInfoRepository(DbContextFactory dataContextFactory)
        {
            this.dataContextFactory = dataContextFactory;
        }

        #endregion

        #region IModelRepository

        public OrderInfo Get(long id)
        {
            using (var dataContext = dataContextFactory.Create("Get"))
            {
                return dataContext.Orders.Find(id);
            }
        }

        #endregion

        #region Implementation

        public IList<OrderInfo> GetAllByStates(IEnumerable<ChequeStateEnum> states)
        {
            using (var dataContext = dataContextFactory.Create("GetAllByStates"))
            {
                // states.Contains becomes a SQL IN test, and an empty sequence yields an empty
                // list. The sequence is enumerated while the query is translated.
                return dataContext.Orders.Where(oi => states.Contains(oi.State)).ToList();
            }
        }

        public OrderInfo GetByGuid(string guid)
        {
            using (var dataContext = dataContextFactory.Create("GetByGuid"))
            {
                // The guid match is case-insensitive. SingleOrDefault throws if two orders have
                // guids that differ only by case, and returns null when none matches.
                return dataContext.Orders.SingleOrDefault(oi =>
                    oi.Guid.ToUpper() == (guid == null ? null : guid.ToUpperInvariant()));
            }
        }

        public OrderInfo GetByNumber(string number)
        {
            using (var dataContext = dataContextFactory.Create("GetByNumber"))
            {
                // The number match is exact; duplicates make SingleOrDefault throw.
                return dataContext.Orders.SingleOrDefault(oi => oi.Number == number);
            }
        }

        public void Remove(long id)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                var order = dataContext.Orders.Find(id);
                // A missing id is ignored and nothing is committed.
                if (order == null)
                    return;
                dataContext.Orders.Remove(order);
                dataContext.SaveChanges();
            }
        }

        public void Remove(OrderInfo order)
        {
            using (var dataContext = dataContextFactory.Create("Remove"))
            {
                dataContext.Orders.Remove(order);
                dataContext.SaveChanges();
            }
        }

        public void Save(OrderInfo order)
        {
            using (var dataContext = dataContextFactory.Create("Save"))
            {
                var exist = dataContext.Orders.Find(order.Id);
                if (exist == null)
                {
                    dataContext.Orders.Add(order);
                }
                else
                {
                    // The copy loaded by Find is detached so that Update can attach the caller's
                    // order under the same key, marking all of its properties modified.
                    dataContext.Entry(exist).State = Microsoft.EntityFrameworkCore.EntityState.Detached;
                    dataContext.Orders.Update(order);
                }

                dataContext.SaveChanges();
            }
        }

        #endregion
    }
}
