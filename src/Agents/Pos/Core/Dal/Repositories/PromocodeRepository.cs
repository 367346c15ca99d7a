/*
 * Manages a pool of promocodes. A code is free while its OrderId is null and reserved once OrderId
 * holds an order's id string. Add fills the pool, TryReserve hands a free code that has not
 * expired to an order, and AddReserved records a code chosen elsewhere for an order.
 * RemoveExpiredPromocodes purges free expired codes, and ActualPoolSize counts free codes.
 */
using System;
using System.Linq;
using Agents.Pos.Core.Dal.StoredItems;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.ValueObjects;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class PromocodeRepository : IPromocodeRepository
    {
        private readonly DbContextFactory factory;

        public PromocodeRepository(DbContextFactory factory)
        {
            this.factory = factory;
        }

        public void AddReserved(Guid orderId, DateTime getValidTo, Promocode promocode)
        {
            var orderIdStr = orderId.ToString();
            using (var context = this.factory.Create("AddReserved"))
            {
                // If the order already holds a different code, that first match is deleted so the
                // order ends up with the given one.
                var stale = context.Promocodes
                                   .FirstOrDefault(p => p.OrderId == orderIdStr && p.Code != promocode.PrintableValue);
                if (stale != null)
                {
                    context.Remove(stale);
                }

                // If the code is already stored, whether free or held by another order, it is
                // moved to this order and keeps its stored expiry, and getValidTo is ignored.
                var fulfilled = context.Promocodes
                                       .FirstOrDefault(p => p.Code == promocode.PrintableValue);
                if (fulfilled != null)
                {
                    fulfilled.OrderId = orderIdStr;
                    context.Promocodes.Update(fulfilled);
                    context.SaveChanges();
                    return;
                }

                // An unknown code is inserted already reserved, with getValidTo as its expiry.
                context.Promocodes.Add(new PromocodeStoredItem
                {
                    Code = promocode.PrintableValue,
                    WhenExpireUtc = getValidTo,
                    OrderId = orderIdStr
                });
                context.SaveChanges();
            }
        }

        public int Add(ReservedPromocode[] responsePromocodes)
        {
            using (var context = this.factory.Create("Add"))
            {
                var codes = responsePromocodes.Select(p => p.Promocode.PrintableValue).ToArray();
                // Only codes already present in the database are looked up, so the filter below is
                // the only one that touches stored data.
                var existing = context.Promocodes.Where(p => codes.Contains(p.Code)).Select(p => p.Code).ToArray();
                // Stored codes are skipped and duplicates in the input collapse to one row that
                // takes the first entry's expiry. For example, input A, A, B with B already stored
                // adds one A and returns 1.
                var added = responsePromocodes
                            .Where(p => !existing.Contains(p.Promocode.PrintableValue))
                            .GroupBy(p => p.Promocode.PrintableValue)
                            .Select(g => new PromocodeStoredItem {Code = g.Key, WhenExpireUtc = g.First().WhenExpireUtc})
                            .ToArray();
                context.Promocodes.AddRange(added);
                context.SaveChanges();
                return added.Length;
            }
        }

        public void RemoveExpiredPromocodes(DateTime validToUtc)
        {
            using (var context = this.factory.Create("RemoveExpiredPromocodes"))
            {
                // Only free codes that expire strictly before validToUtc are removed, and reserved
                // codes are kept whatever their expiry.
                var expired = context.Promocodes.Where(p => p.WhenExpireUtc < validToUtc &&
                                                            p.OrderId == null);

                // When nothing has expired the method returns without calling SaveChanges.
                if (!expired.Any())
                    return;

                context.Promocodes.RemoveRange(expired);
                context.SaveChanges();
            }
        }

        public Promocode TryReserve(Guid orderId, DateTime validToUtc)
        {
            var strOrderId = orderId.ToString();
            using (var context = this.factory.Create("TryReserve"))
            {
                // A code already held by the order is returned again, so repeat calls are
                // idempotent. SingleOrDefault throws if more than one code carries this order id.
                var reservedPromocode = context.Promocodes
                                               .SingleOrDefault(p => p.OrderId == strOrderId);
                if (reservedPromocode != null)
                    return new Promocode(reservedPromocode.Code);

                // A free code qualifies only if it stays valid at least until validToUtc, and an
                // expiry equal to validToUtc also qualifies.
                var availablePromocode = context.Promocodes
                                                .FirstOrDefault(p => p.OrderId == null && p.WhenExpireUtc >= validToUtc);
                // Promocode.Empty signals that no suitable free code is left.
                if (availablePromocode == null)
                    return Promocode.Empty;

                availablePromocode.OrderId = strOrderId;
                context.Promocodes.Update(availablePromocode);
                context.SaveChanges();
                return new Promocode(availablePromocode.Code);
            }
        }

        public Promocode TryGetReserved(Guid orderId)
        {
            string strOrderId = orderId.ToString();
            using (var context = this.factory.Create("TryGetReserved"))
            {
                var reservedPromocode = context.Promocodes
                                               .SingleOrDefault(x => x.OrderId == strOrderId);
                if (reservedPromocode == null)
                    return Promocode.Empty;

                return new Promocode(reservedPromocode.Code);
            }
        }

        public int ActualPoolSize(DateTime? validToUtc = null)
        {
            using (var context = this.factory.Create("ActualPoolSize"))
            {
                // With a date this uses the same test as TryReserve, so it counts the codes
                // TryReserve could still hand out. Without a date, every free code is counted,
                // including expired ones.
                if (validToUtc != null)
                {
                    var actualCount = context.Promocodes
                                             .Count(p => p.OrderId == null &&
                                                         p.WhenExpireUtc >= validToUtc.Value);
                    return actualCount;
                }

                var count = context.Promocodes
                                   .Count(p => p.OrderId == null);
                return count;
            }
        }
    }
}
