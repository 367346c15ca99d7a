/*
 * Wraps one EF Core session over the point-of-sale database and maps ten entity sets. Each
 * instance takes an id from a static counter and adds itself to a static count of live contexts,
 * which it removes again on Dispose. Both numbers appear in log lines, so concurrent contexts can
 * be told apart. Database-specific setup, such as the provider, connection and migrations, goes
 * through the injected IDatabaseSettings. SaveChanges runs under a lock shared by every instance
 * in the process.
 */
using System.Threading;
using Agents.Pos.Core.Commands.DataContracts;
using Agents.Pos.Core.Dal.StoredItems;
using Agents.Pos.Core.StoredItems;
using Agents.Pos.Core.ValueObjects;
using Microsoft.EntityFrameworkCore;
using NLog;

#nullable disable

namespace Agents.Pos.Core.Dal
{
    public class PosDataContext : DbContext
    {
        /// <summary>
        /// Only ever increases. Each new context takes the next value as its Id: 1, 2, 3 and so on.
        /// </summary>
        private static int lastId = 0;
        /// <summary>
        /// Number of contexts created and not yet disposed. Constructors increment it and Dispose
        /// decrements it.
        /// </summary>
        private static int usedCount = 0; 
        /// <summary>
        /// Static, so the SaveChanges lock serializes saves across all contexts, not just within
        /// one.
        /// </summary>
        private static readonly object syncRoot = new object();
        private readonly IDatabaseSettings settings;

        /// <summary>
        /// A plain read used only for logging. The value can be stale if other threads are creating
        /// or disposing contexts at the same moment.
        /// </summary>
        public static int GetUsedCount()
        {
            return usedCount;
        }

        /// <summary>
        /// Delegates to the settings so the provider-specific migration call stays outside the
        /// context.
        /// </summary>
        public void Migrate()
        {
            settings.Migrate(this);
        }

        public int Id { get; }
        
        /// <summary>
        /// Opens its own SqliteDatabase on "pos.db" instead of receiving settings. That object is
        /// never disposed by this context.
        /// </summary>
        public PosDataContext()
        {
            Interlocked.Increment(ref usedCount);
            Id = Interlocked.Increment(ref lastId);
            settings = new SqliteDatabase("pos.db");
        }

        internal PosDataContext(IDatabaseSettings settings)
        {
            Interlocked.Increment(ref usedCount);
            Id = Interlocked.Increment(ref lastId);
            this.settings = settings;
        }

        /// <summary>
        /// Гости
        /// </summary>
        public DbSet<GuestStoredItem> Guests { get; set; }
        
        /// <summary>
        /// Организация
        /// </summary>
        public DbSet<OrganizationStoredItem> Organization { get; set; }
        
        /// <summary>
        /// Реестр заказов
        /// </summary>
        public DbSet<OrderStoredItem> Orders { get; set; }
        
        /// <summary>
        /// Эпоха
        /// </summary>
        public DbSet<EpochStoredInfo> Epochs { get; set; }
        
        /// <summary>
        /// История невалидных запросов
        /// </summary>
        public DbSet<BadRequestStoredItem> BadRequests { get; set; }
        
        /// <summary>
        /// Метрики
        /// </summary>
        public DbSet<MetricStoredItem> Metrics { get; set; }
        
        /// <summary>
        /// Отложенные запросы
        /// </summary>
        public DbSet<SendingRequestStoredItem> SendingRequest { get; set; }
        
        /// <summary>
        /// Оповещения
        /// </summary>
        public DbSet<NotificationStoredItem> Notifications{ get; set; }
        
        /// <summary>
        /// Промокоды
        /// </summary>
        public DbSet<PromocodeStoredItem> Promocodes { get; set; }
        
        /// <summary>
        /// Факты чекинов
        /// </summary>
        public DbSet<CheckinStoredItem> CheckinFacts { get; set; }
        
        
        /// <inheritdoc />
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            settings.OnConfiguring(optionsBuilder);
        }

        /// <summary>
        /// Sets non-conventional keys for checkins (OrderId), guests (LoginEntryId) and promocodes
        /// (Code). The other entities keep the conventional Id key. Four OrderStoredItem properties
        /// are configured with HasJsonConversion.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            modelBuilder.Entity<CheckinStoredItem>()
                .HasKey(c => c.OrderId);
            
            modelBuilder.Entity<OrderStoredItem>()
                .Property(o => o.PaymentOperation)
                .HasJsonConversion();
            
            modelBuilder.Entity<OrderStoredItem>()
                .Property(o => o.CashState)
                .HasJsonConversion();
            
            modelBuilder.Entity<OrderStoredItem>()
                .Property(o => o.ProductLimits)
                .HasJsonConversion();
            
            modelBuilder.Entity<OrderStoredItem>()
                .Property(o => o.CheckinType)
                .HasJsonConversion();
            
            modelBuilder.Entity<GuestStoredItem>()
                .HasKey(o => o.LoginEntryId); 
        
            modelBuilder.Entity<PromocodeStoredItem>()
                .HasKey(c => c.Code);
        }

        /// <summary>
        /// Saves from different contexts never overlap in this process, because the lock object is
        /// static.
        /// </summary>
        public override int SaveChanges()
        {
            lock (syncRoot)
            {
                var logger = LogManager.GetCurrentClassLogger();
                logger.Info($"Saving changes ({Id}, {usedCount})");
                return base.SaveChanges();            
            }
        }

        /// <summary>
        /// The live-context count drops only after the base dispose has run.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            Interlocked.Decrement(ref usedCount);
        }
    }
}
