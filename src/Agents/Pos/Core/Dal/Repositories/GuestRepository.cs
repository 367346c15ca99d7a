/*
 * Stores guest records keyed by LoginEntryId and looks them up by phone, card or login. The
 * lookups hash phone values through PhoneHashHelper. Two nested revisional repositories
 * bulk-upsert incoming guest data. The small variant writes balance and small revision; the large
 * variant writes profile fields and large revision. Both revisions on the same row are what
 * EpochRepository later reads as the maximum sync position. Every operation opens its own context
 * from the shared factory and disposes it before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agents.Pos.Core.DalInterfaces;
using Agents.Pos.Core.Models;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;
using Agents.Pos.Offliner;
using Microsoft.EntityFrameworkCore;

namespace Agents.Pos.Core.Dal.Repositories
{
    public class GuestRepository : IGuestRepository, IRevisonableGuestRepository
    {
        #region RevisionalRepositoryBase

        /// <summary>
        /// Template for bulk upserts. Subclasses supply the key of an incoming item and which
        /// GuestStoredItem fields it overwrites.
        /// </summary>
        private abstract class RevisionalRepositoryBase<T> : IRevisionableRepository<T> 
        {
            private readonly DbContextFactory contextFactory;
            protected abstract string GetId(T value);
            
            protected abstract void Fill(GuestStoredItem entity, T data);

            protected RevisionalRepositoryBase(DbContextFactory contextFactory)
            {
                this.contextFactory = contextFactory;
            }

            /// <summary>
            /// Loads all matching guests with one query, then fills existing entities or creates
            /// new ones keyed by GetId. The two groups are added and updated in a single
            /// SaveChanges. An empty array runs a query and saves nothing.
            /// </summary>
            public void UpdateMultiple(T[] values)
            {
                using (var context = contextFactory.Create())
                {
                    var ids = values.Select(GetId).ToArray();

                    // LoginEntryId is the guest key, so the dictionary keys are unique.
                    var oldList = context.Guests.Where(g => ids.Contains(g.LoginEntryId)).ToDictionary(g => g.LoginEntryId);

                    var adding = new List<GuestStoredItem>();
                    var updating = new List<GuestStoredItem>();
                    
                    foreach(var value in values)
                    {
                        oldList.TryGetValue(GetId(value), out var entity);
                        bool isAdding = false;
                        
                        if (entity == null)
                        {
                            isAdding = true;
                            entity = new GuestStoredItem { LoginEntryId = GetId(value) };
                        }

                        // Fill touches only its own group of fields. For example, a small-data
                        // update leaves an existing guest's name and card untouched.
                        Fill(entity, value);

                        if (isAdding)
                            adding.Add(entity);
                        else
                            updating.Add(entity);
                    }

                    context.AddRange(adding);
                    context.UpdateRange(updating);
                    context.SaveChanges();
                }
            }
        }

        private class SmallRevisionalRepository : RevisionalRepositoryBase<SmallGuestData>
        {
            public SmallRevisionalRepository(DbContextFactory contextFactory) : base(contextFactory)
            {
            }

            protected override string GetId(SmallGuestData value) => value.LoginEntryId.ToString();

            protected override void Fill(GuestStoredItem entity, SmallGuestData data)
            {
                entity.BonusBalance = data.Balance;
                entity.SmallDataRevision = data.Revision;
            }
        }
        
        private class LargeRevisionalRepository : RevisionalRepositoryBase<LargeGuestData>
        {
            public LargeRevisionalRepository(DbContextFactory contextFactory) : base(contextFactory)
            {
            }

            protected override string GetId(LargeGuestData value) => value.LoginEntryId.ToString();

            protected override void Fill(GuestStoredItem entity, LargeGuestData data)
            {
                entity.IsRemoved = data.IsRemoved;
                entity.Name = data.Name;
                entity.Gender = data.Gender;
                entity.CardNumber = data.CardNumber;
                entity.CardTrack = data.CardTrack;
                entity.PhoneHash = data.PhoneHash;
                entity.LargeDataRevision = data.Revision;
                entity.HasPhoto = data.HasPhoto;
                entity.Birthday = data.Birthday;
            }
        }

        #endregion
        
        private readonly DbContextFactory contextFactory;

        public GuestRepository(DbContextFactory contextFactory)
        {
            this.contextFactory = contextFactory;
        }

        /// <summary>
        /// Returns null without touching the database when the search is empty. The Guest is built
        /// after the context is disposed, from the already loaded stored item.
        /// </summary>
        public Guest GetOrNullBy(GuestSearchMethod searchMethod)
        {
            if (searchMethod.IsEmpty)
                return null;

            GuestStoredItem storedItem = null;
            using (var context = contextFactory.Create())
            {
                storedItem = GetOrNull(context.Guests, searchMethod, out _);
            }
            if (storedItem == null)
                return null;
            return new Guest(storedItem);
        }
        
        
        /// <summary>
        /// Same as the other overload, but also reports whether a card search matched on the track
        /// rather than the number. foundByTrackNumber is null for every other outcome.
        /// </summary>
        public Guest GetOrNullBy(GuestSearchMethod searchMethod, out bool? foundByTrackNumber)
        {
            foundByTrackNumber = default(bool?);
            if (searchMethod.IsEmpty)
                return null;

            GuestStoredItem storedItem = null;
            using (var context = contextFactory.Create())
            {
                storedItem = GetOrNull(context.Guests, searchMethod, out foundByTrackNumber);
            }
            if (storedItem == null)
                return null;
            return new Guest(storedItem);
        }

        /// <summary>
        /// Chooses a query by search type. foundByTrack is set only when a card search finds
        /// something: false for a number match, true for a track match.
        /// </summary>
        private static GuestStoredItem GetOrNull(IQueryable<GuestStoredItem> query, GuestSearchMethod searchMethod, out bool? foundByTrack)
        {
            foundByTrack = default(bool?);
            switch (searchMethod.Type)
            {
                case GuestUidType.Phone:
                    var hash = PhoneHashHelper.GetHash(searchMethod.Value);
                    return query.FirstOrDefault(g => g.PhoneHash == hash);
                
                // Card number takes precedence over track. A value matching one guest's number and
                // another's track returns the number match.
                case GuestUidType.CardNumber: {
                    var byNumber = query.FirstOrDefault(g => g.CardNumber == searchMethod.Value);
                    if (byNumber != null)
                    {
                        foundByTrack = false;
                        return byNumber;
                    }
                    var byTrack = query.FirstOrDefault(g => g.CardTrack == searchMethod.Value);
                    if (byTrack == null)
                        return null;
                    foundByTrack = true;
                    return byTrack;
                }

                case GuestUidType.QrLogin:
                    return query.FirstOrDefault(g => g.LoginEntryId == searchMethod.Value);

                // Matches any identifier at once. For a value such as 9001234567, it compares
                // phone hashes of both "9001234567" and "+79001234567", plus login id, track and
                // card number, and returns the first hit.
                case GuestUidType.Auto: {
                    var hash2 = PhoneHashHelper.GetHash(searchMethod.Value);
                    var hash27 = PhoneHashHelper.GetHash("+7" + searchMethod.Value);
                    return query.FirstOrDefault(g =>
                        g.LoginEntryId == searchMethod.Value ||
                        g.CardTrack == searchMethod.Value ||
                        g.CardNumber == searchMethod.Value ||
                        g.PhoneHash == hash2 ||
                        g.PhoneHash == hash27);
                }

                // TrackNumber, ExtId and InternalId searches always return null. Any other
                // unlisted type throws.
                case GuestUidType.TrackNumber:
                    return null;
                
                case GuestUidType.ExtId:
                    return null;
                
                case GuestUidType.InternalId:
                    return null;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        public void AddOrUpdate(Guest guest)
        {
            using (var context = contextFactory.Create())
            {
                AddOrUpdateEntity(context, guest.StoredGuest);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Deletes every guest whose LoginEntryId does not appear as GuestId on any order. Guests
        /// referenced by orders are kept.
        /// </summary>
        public void RemoveAllExcludeBindedToOrder()
        {
            using (var context = contextFactory.Create())
            {
                var guestsLinksToOrders = context.Orders.Select(o => o.GuestId).Distinct().ToArray();
                var guestsForDelete = context.Guests.Where(g => !guestsLinksToOrders.Contains(g.LoginEntryId));
                context.Guests.RemoveRange(guestsForDelete);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// Inserts when no guest with this key exists. Otherwise it replaces the stored row with
        /// the given instance. Does not save; callers call SaveChanges.
        /// </summary>
        public static void AddOrUpdateEntity(PosDataContext db, GuestStoredItem stored)
        {
            var inDb = db.Guests.Find(stored.LoginEntryId);
            if (inDb == null)
            {
                db.Guests.Add(stored);
            }
            else
            {
                // The copy loaded by Find must be detached first, because EF Core cannot track two
                // instances with the same key in one context.
                db.Entry(inDb).State = EntityState.Detached;  
                db.Entry(stored).State = EntityState.Added;
                db.Guests.Update(stored);
            }
        }

        /// <summary>
        /// Each access creates a new wrapper sharing this repository's factory.
        /// </summary>
        public IRevisionableRepository<SmallGuestData> SmallDataRevisionableRepository =>
            new SmallRevisionalRepository(contextFactory);

        public IRevisionableRepository<LargeGuestData> LargeDataRevisionableRepository =>
            new LargeRevisionalRepository(contextFactory);
    }
}
