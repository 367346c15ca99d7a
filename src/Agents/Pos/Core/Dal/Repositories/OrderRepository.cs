/*
 * Loads and saves orders whose rows have string ids and carry their guest, with Order wrapping the
 * stored row. GetOrCreate returns an existing order or builds a new one tagged with the
 * organization's external id. AddOrUpdate saves an order together with its guest.
 * DeleteExpiredFinishedOrders purges orders that finished long enough ago.
 */
using System;
using System.Linq;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.StoredItems;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class OrderRepository : IOrderRepository
    {
        private readonly DbContextFactory contextFactory;

        public OrderRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        public Order GetOrCreate(Guid orderId, out bool isNew)
        {
            using (var context = this.contextFactory.Create("GetOrCreate"))
            {
                // GetOrNull opens its own context, so the lookup does not run in the context
                // created above.
                var order = GetOrNull(orderId);
                if (!(order is null))
                {
                    isNew = false;
                    return order;
                }

                isNew = true;
                // The first organization row supplies the external id, and if there is no such row
                // the id is left null.
                var organization = context.Organization.FirstOrDefault();
                var orderStoredItem = new OrderStoredItem
                {
                    Id = orderId.ToString(),
                    OrganiationExternalId = organization?.ExternalId
                };
                // The row is only tracked by this context, which is disposed without SaveChanges.
                // The new order therefore reaches the database only when the caller passes it to
                // AddOrUpdate.
                context.Orders.Add(orderStoredItem);
                return new Order(orderStoredItem);
            }
        }

        public void AddOrUpdate(Order order)
        {
            using (var context = this.contextFactory.Create("AddOrUpdate"))
            {
                var stored = order.StoredItem;

                // The guest is written first, in the same context, so that it is saved by the same
                // SaveChanges as the order.
                if (stored.Guest != null)
                {
                    GuestRepository.AddOrUpdateEntity(context, stored.Guest);
                }

                var strId = order.Id.ToString();
                // Whether a row with this string id exists decides between Update and Add.
                var query = context.Orders.Any(o => o.Id == strId);
                if (query)
                    context.Orders.Update(stored);
                else
                    context.Orders.Add(stored);
                context.SaveChanges();
            }
        }

        public void DeleteExpiredFinishedOrders(TimeSpan expirationTimeSpan, out int affectedRows)
        {
            using (var context = this.contextFactory.Create("DeleteExpiredFinishedOrders"))
            {
                // The cutoff uses local time. With a 24-hour span at 12:00, orders that finished
                // at or before 12:00 the previous day are removed, and orders with no FinishTime
                // are never removed.
                var expiredBefore = DateTime.Now - expirationTimeSpan;
                var orders = context.Orders.Where(order => order.FinishTime.HasValue &&
                                                           order.FinishTime.Value <= expiredBefore);

                context.RemoveRange(orders);
                // affectedRows is the number SaveChanges reports, not a count taken from the
                // query.
                affectedRows = context.SaveChanges();
            }
        }

        public Order GetOrNull(Guid id)
        {
            var strId = id.ToString();
            using (var context = this.contextFactory.Create("GetOrNull"))
            {
                // The guest is loaded along with the order, so Order sees it.
                var found = context.Orders
                                   .Include(o => o.Guest)
                                   .FirstOrDefault(p => p.Id == strId);

                if (found is null)
                    return null;

                return new Order(found);
            }
        }

        public Order[] GetAll()
        {
            using (var context = this.contextFactory.Create("GetAll"))
            {
                // Every order is returned with its guest, in no particular order.
                return context.Orders
                              .Include(o => o.Guest)
                              .Select(o => new Order(o))
                              .ToArray();
            }
        }
    }
}
