/*
 * An Entity Framework Core context that maps the POS agent's customers, orders, check-ins, price
 * limits, settings, order positions, payments, order-to-fiscal-cheque links and push-discount
 * tasks onto snake_case tables in the "rkpos" schema. It does not choose the database provider or
 * run migrations itself; it passes both jobs to an IRkDatabase object. OnConfiguring hands that
 * object the options builder, and Migrate hands it the context. Each instance takes a sequential
 * Id and raises a static count of live contexts, which Dispose lowers again. The parameterless
 * SaveChanges holds one static lock, so these calls from all instances run one at a time.
 */
using Agents.Pos.Velmerix.Rk.Bll;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Microsoft.EntityFrameworkCore;
using NLog.Extensions.Logging;
using System;
using System.Threading;

namespace Agents.Pos.Velmerix.Rk.Dal
{
    public class FcDataContext : DbContext
    {
        /// <summary>
        /// Static, so every context that turns on detailed SQL logging gives EF Core the same
        /// factory instance instead of a new one per context.
        /// </summary>
        private static readonly NLogLoggerFactory loggerFactory = new NLogLoggerFactory();

        /// <summary>
        /// Last Id handed out. It is only ever incremented, so each context in the process gets a
        /// distinct Id until the int wraps around.
        /// </summary>
        private static int lastId = 0;
        /// <summary>
        /// Rises in each constructor and falls in Dispose. It counts contexts that were constructed
        /// and not yet disposed, and it is read only for logging.
        /// </summary>
        private static int usedCount = 0;
        /// <summary>
        /// One lock object shared by all instances. It serializes SaveChanges across contexts, not
        /// just within one.
        /// </summary>
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Supplies the provider configuration in OnConfiguring and performs the migration in
        /// Migrate.
        /// </summary>
        private readonly IRkDatabase dbSettings;

        /// <summary>
        /// When true, OnConfiguring attaches the shared NLog factory so EF Core's own log output,
        /// including SQL commands, goes to NLog.
        /// </summary>
        private readonly bool isSqlDetailedLogging;

        /// <summary>
        /// Process-wide sequence number for this instance. For example, the first context created
        /// gets 1 and the third gets 3, even if the first two were already disposed.
        /// </summary>
        public int Id { get; }
        public static int UsedCount { get => usedCount; }

        private readonly NLog.ILogger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Defaults to a SqliteDatabase over the file "rkpos.db" with detailed SQL logging off. It
        /// updates the counters exactly as the other constructor does.
        /// </summary>
        public FcDataContext()
        {
            // Interlocked keeps both counters consistent when contexts are created on several
            // threads at once.
            Interlocked.Increment(ref usedCount);
            this.Id = Interlocked.Increment(ref lastId);
            this.dbSettings = new SqliteDatabase("rkpos.db");
            this.isSqlDetailedLogging = false;
        }
        /// <summary>
        /// Uses the caller's database settings and logging choice; the counter handling matches the
        /// parameterless constructor.
        /// </summary>
        public FcDataContext(IRkDatabase dbSettings, bool isSqlDetailedLogging)
        {
            Interlocked.Increment(ref usedCount);
            this.Id = Interlocked.Increment(ref lastId);
            this.dbSettings = dbSettings;
            this.isSqlDetailedLogging = isSqlDetailedLogging;
        }

        /// <summary>
        /// Passes this context to the settings object, which decides how the schema is created or
        /// migrated for its provider.
        /// </summary>
        public void Migrate()
        {
            this.logger.Info("Migration DBContext [FcDataContext]");
            this.dbSettings.Migrate(this);
        }


        #region DATA CONTEXTS

        /// <summary>
        /// Данные (карты) клиентов
        /// </summary>
        public DbSet<CustomerInfo> Customers { get; set; }

        /// <summary>
        /// Общие данные (шапки) заказов
        /// </summary>
        public DbSet<OrderInfo> Orders { get; set; }

        public DbSet<CheckInInfo> CheckIns { get; set; }

        public DbSet<PriceLimitInfo> PriceLimits { get; set; }

        public DbSet<SettingInfo> Settings { get; set; }

        /// <summary>
        /// Позиции заказов
        /// </summary>
        public DbSet<OrderPositionInfo> OrderPositions { get; set; }

        /// <summary>
        /// Платежи по заказам
        /// </summary>
        public DbSet<PaymentInfo> Payments { get; set; }

        /// <summary>
        /// Связь заказа и фискального документа
        /// </summary>
        public DbSet<OrderFiscalChequeInfo> OrderFiscalCheques { get; set; }

        public DbSet<PushDiscountTaskInfo> PushDiscountTasks { get; set; }

        #endregion

        #region OVERRIDES

        /// <summary>
        /// Only this parameterless overload takes the lock. The UsedCount shown in the log can
        /// still change while the lock is held, because constructors and Dispose do not take it.
        /// </summary>
        public override int SaveChanges()
        {
            lock (syncRoot)
            {
                this.logger.Info($"Saving changes, dbContext [{nameof(FcDataContext)}]: Id = [{this.Id}], UsedCount = {UsedCount}");
                // Returns the number of state entries written, as reported by EF Core.
                return base.SaveChanges();
            }
        }

        /// <summary>
        /// The counter is lowered after base.Dispose returns. If base.Dispose throws, this context
        /// stays counted as in use.
        /// </summary>
        public override void Dispose()
        {
            this.logger.Debug($"Disposing data context [{nameof(FcDataContext)}]");
            base.Dispose();
            Interlocked.Decrement(ref usedCount);
        }

        /// <summary>
        /// EF Core calls this when the context first needs its options. The settings object must
        /// pick the provider and connection here, because the context sets neither.
        /// </summary>
        protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
        {
            this.logger.Debug($"[{nameof(FcDataContext)}] OnConfigured invoked");

            this.dbSettings.OnConfiguring(optionsBuilder);

            // The logger factory is added after the provider setup, so turning logging on never
            // changes which database is used.
            if (this.isSqlDetailedLogging)
            {
                optionsBuilder.UseLoggerFactory(loggerFactory);
            }
        }

        /// <summary>
        /// Builds the table and column mapping for all entity sets. EF Core normally caches the
        /// built model per context type, so this usually runs once rather than once per instance.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder modelBuilder)
        {
            this.logger.Debug($"[{nameof(FcDataContext)}] OnModelCreating invoked");

            base.OnModelCreating(modelBuilder);

            // Tables without an explicit schema would fall under "rkpos"; every ToTable call below
            // also names "rkpos" explicitly.
            modelBuilder.HasDefaultSchema("rkpos");

            #region BINDINGS TO DATABASE

            modelBuilder.Entity<CustomerInfo>(ci =>
            {
                // The key is generated by the database on insert, so new entities are added
                // without setting Id.
                ci.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                ci.Property(p => p.CardNumber).HasColumnName("card_number");
                ci.Property(p => p.Credential).HasColumnName("credential").HasMaxLength(50);
                ci.Property(p => p.RecordDate).HasColumnName("record_date");
                ci.Property(p => p.FullName).HasColumnName("full_name").HasMaxLength(100).IsRequired(false);
                ci.Property(p => p.Hash).HasColumnName("hash").IsRequired(false);
                ci.Property(p => p.PhotoUrl).HasColumnName("photo_url").HasMaxLength(1024).IsRequired(false);
                ci.Property(p => p.OrderGuid).HasColumnName("order_guid").HasMaxLength(50).IsRequired(false);
                ci.Property(p => p.MagicCode).HasColumnName("magic_code").HasMaxLength(256).IsRequired(false);
                // This is a database default. If the property is left at its CLR default on
                // insert, EF omits the column and the row gets 0. For example, a new customer with
                // no flag set is stored with need_checkin_flag = 0.
                ci.Property(p => p.NeedCheckInFlag).HasColumnName("need_checkin_flag").HasDefaultValue(Convert.ToInt32(0)).IsRequired(false);
                // Same rule: an unset flag is omitted on insert, so the database stores false.
                ci.Property(p => p.AnonymousMAFlag).HasColumnName("anonymous_ma_flag").HasDefaultValue(false).IsRequired(false);

                // Gives the primary-key constraint a fixed name instead of EF's generated one. The
                // other entities below follow the same pattern.
                ci.HasKey(p => p.Id).HasName("customers_pk");
                ci.ToTable("customers", "rkpos");
            });

            // One debug line is written after each entity mapping, so a failure while building the
            // model can be placed after the last table logged.
            this.logger.Debug($"[customers] table binded to [{nameof(CustomerInfo)}]");

            modelBuilder.Entity<OrderInfo>(oi =>
            {
                oi.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                // Guid columns here and in the other tables are capped at 50 characters, which
                // leaves room for a textual GUID.
                oi.Property(p => p.Guid).HasColumnName("guid").HasMaxLength(50);
                oi.Property(p => p.Number).HasColumnName("number").HasMaxLength(100);
                oi.Property(p => p.CheckGuid).HasColumnName("check_guid").HasMaxLength(50).IsRequired(false);
                oi.Property(p => p.State).HasColumnName("state");
                // The order XML and JSON columns have no length limit. They hold serialized order
                // data alongside the scalar columns.
                oi.Property(p => p.OrderXml).HasColumnName("order_xml").IsRequired(false);
                oi.Property(p => p.OrderJson).HasColumnName("order_json").IsRequired(false);
                oi.Property(p => p.LimitsJson).HasColumnName("limits_json").IsRequired(false);
                oi.Property(p => p.CashierName).HasColumnName("cashier_name").HasMaxLength(100).IsRequired(false);
                oi.Property(p => p.GuestCount).HasColumnName("guest_count").IsRequired(false);
                oi.Property(p => p.TableNumber).HasColumnName("table_number").HasMaxLength(50).IsRequired(false);
                oi.Property(p => p.OpenTime).HasColumnName("open_time").IsRequired(false);
                oi.Property(p => p.FiscalChequeNumber).HasColumnName("fiscal_cheque_number").IsRequired(false);

                oi.HasKey(p => p.Id).HasName("orders_pk");
                oi.ToTable("orders", "rkpos");
            });

            this.logger.Debug($"[orders] table binded to [{nameof(OrderInfo)}]");

            modelBuilder.Entity<CheckInInfo>(cii =>
            {
                cii.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                cii.Property(p => p.CheckInIndex).HasColumnName("check_in_index");
                cii.Property(p => p.Token).HasColumnName("token").HasMaxLength(50);
                cii.Property(p => p.RecordDate).HasColumnName("record_date").IsRequired(false);
                cii.HasKey(p => p.Id).HasName("check_ins_pk");
                cii.ToTable("check_ins", "rkpos");
            });

            this.logger.Debug($"[check_ins] table binded to [{nameof(CheckInInfo)}]");

            modelBuilder.Entity<PriceLimitInfo>(pl =>
            {
                pl.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                pl.Property(p => p.ObjectId).HasColumnName("object_id").HasMaxLength(50);
                pl.Property(p => p.Guid).HasColumnName("guid").IsRequired(false).HasMaxLength(50);
                pl.Property(p => p.PriceType).HasColumnName("price_type").IsRequired(false).HasMaxLength(50);
                pl.Property(p => p.Species).HasColumnName("species").IsRequired(false).HasMaxLength(50);
                pl.Property(p => p.Modifiers).HasColumnName("modifiers").IsRequired(false).HasMaxLength(1024);
                // MinPrice is required while MaxPrice may be null, so a limit can set only a lower
                // bound.
                pl.Property(p => p.MinPrice).HasColumnName("min_price");
                pl.Property(p => p.MaxPrice).HasColumnName("max_price").IsRequired(false);
                pl.HasKey(p => p.Id).HasName("price_limits_pk");
                pl.ToTable("price_limits", "rkpos");
            });

            this.logger.Debug($"[price_limits] table binded to [{nameof(PriceLimitInfo)}]");

            modelBuilder.Entity<SettingInfo>(si =>
            {
                si.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                si.Property(p => p.SettingName).HasColumnName("name").HasMaxLength(50);
                // The setting name is required and capped at 50 characters, and the value may be
                // null. Nothing here enforces unique names.
                si.Property(p => p.SettingValue).HasColumnName("value").HasMaxLength(1024).IsRequired(false);
                si.HasKey(p => p.Id).HasName("settings_pk");
                si.ToTable("settings", "rkpos");
            });

            this.logger.Debug($"[settings] table binded to [{nameof(SettingInfo)}]");

            modelBuilder.Entity<OrderPositionInfo>(opi =>
            {
                opi.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                // Both check flags default to false in the database, so a newly inserted position
                // starts unchecked unless one is set to true.
                opi.Property(p => p.IsPrechequeChecked).HasColumnName("precheque_checked").HasDefaultValue(false);
                opi.Property(p => p.IsChequeChecked).HasColumnName("cheque_checked").HasDefaultValue(false);
                // The link to an order is only the order_guid text column. No foreign key or
                // navigation to orders is configured, so a position's order is found by matching
                // guids.
                opi.Property(p => p.OrderGuid).HasColumnName("order_guid").HasMaxLength(50);
                opi.Property(p => p.PrechequeGuid).HasColumnName("precheque_guid").IsRequired(false).HasMaxLength(50);
                opi.Property(p => p.ChequeGuid).HasColumnName("cheque_guid").IsRequired(false).HasMaxLength(50);
                opi.Property(p => p.Price).HasColumnName("price").IsRequired(false);
                opi.Property(p => p.Amount).HasColumnName("amount");
                opi.Property(p => p.Quantity).HasColumnName("quantity");
                opi.Property(p => p.Uni).HasColumnName("uni");
                opi.Property(p => p.Guid).HasColumnName("guid").IsRequired(false).HasMaxLength(50);
                opi.Property(p => p.FrGuid).HasColumnName("fr_guid").IsRequired(false).HasMaxLength(50);
                opi.Property(p => p.ProductCode).HasColumnName("product_code").IsRequired(false).HasMaxLength(50);
                opi.Property(p => p.ProductName).HasColumnName("product_name").IsRequired(false).HasMaxLength(500);
                opi.Property(p => p.ProductCategory).HasColumnName("product_category").IsRequired(false).HasMaxLength(100);
                opi.Property(p => p.AfterDiscountAmount).HasColumnName("after_discount_amount").IsRequired(false);
                opi.Property(p => p.DiscountAmount).HasColumnName("discount_amount").IsRequired(false);
                opi.Property(p => p.ExtraChargeAmount).HasColumnName("extra_charge_amount").IsRequired(false);

                opi.HasKey(p => p.Id).HasName("order_positions_pk");
                opi.ToTable("order_positions", "rkpos");
            });

            this.logger.Debug($"[order_positions] table binded to [{nameof(OrderPositionInfo)}]");

            modelBuilder.Entity<PaymentInfo>(pi =>
            {
                pi.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                // Like order positions, payments refer to their order only through the order_guid
                // text value, with no configured relationship.
                pi.Property(p => p.OrderGuid).HasColumnName("order_guid").HasMaxLength(50);
                pi.Property(p => p.WalletCode).HasColumnName("wallet_code").HasMaxLength(50);
                pi.Property(p => p.Amount).HasColumnName("amount");
                pi.Property(p => p.FrCode).HasColumnName("fr_code").IsRequired(false).HasMaxLength(50);
                pi.Property(p => p.ChequeGuid).HasColumnName("cheque_guid").IsRequired(false).HasMaxLength(50);
                pi.HasKey(p => p.Id).HasName("payments_pk");
                pi.ToTable("payments", "rkpos");
            });

            this.logger.Debug($"[payments] table binded to [{nameof(PaymentInfo)}]");

            modelBuilder.Entity<OrderFiscalChequeInfo>(ofci =>
            {
                ofci.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                // The order guid is optional here, while the fiscal order and cheque guids are
                // required. A link row can therefore exist with only the fiscal side filled in.
                ofci.Property(p => p.OrderGuid).HasColumnName("order_guid").IsRequired(false).HasMaxLength(50);
                ofci.Property(p => p.FiscalOrderGuid).HasColumnName("fiscal_order_guid").HasMaxLength(50);
                ofci.Property(p => p.FiscalChequeGuid).HasColumnName("fiscal_cheque_guid").HasMaxLength(50);
                ofci.Property(p => p.FrCode).HasColumnName("fr_code").IsRequired(false).HasMaxLength(50);
                ofci.HasKey(p => p.Id).HasName("order_fiscal_cheques_pk");
                ofci.ToTable("order_fiscal_cheques", "rkpos");
            });

            this.logger.Debug($"[order_fiscal_cheques] table binded to [{nameof(OrderFiscalChequeInfo)}]");

            modelBuilder.Entity<PushDiscountTaskInfo>(pdti =>
            {
                pdti.Property(p => p.Id).HasColumnName("id").ValueGeneratedOnAdd();
                pdti.Property(p => p.OrderGuid).HasColumnName("order_guid").HasMaxLength(50);
                // An unset discount amount is omitted on insert, and the database stores zero.
                pdti.Property(p => p.DiscountAmount).HasColumnName("discount_amount").HasDefaultValue(decimal.Zero);
                pdti.HasKey(p => p.Id).HasName("push_discount_tasks_pk");
                pdti.ToTable("push_discount_tasks", "rkpos");
            });

            this.logger.Debug($"[push_discount_tasks] table binded to [{nameof(PushDiscountTaskInfo)}]");

            #endregion
        }

        #endregion
    }
}
