/*
 * Renames the Organization table's PromocodeFooterTemplate column to FooterForUnknownUser in
 * place, so values already stored carry over, and Down renames it back. EF Core finds the class
 * through its Migration attribute and ties it to PosDataContext through the DbContext attribute.
 * BuildTargetModel describes every entity, key, table and relationship of that context as they
 * stand once Up has run. Nothing in the code links Up and Down to that description, so an edit to
 * one has to be mirrored in the other by hand.
 */
using System;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Agents.Pos.Core.Dal.Migrations
{
    [DbContext(typeof(PosDataContext))]
    [Migration("20190819173000_promocodeFooterTemplateRename.cs")]
    public class promocodeFooterTemplateRename : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            // RenameColumn keeps the column's type and data, where a drop followed by an add would
            // empty it. If the Organization table has no PromocodeFooterTemplate column, the
            // statement fails and the migration is not recorded as applied.
            migrationBuilder.RenameColumn(name: "PromocodeFooterTemplate", table: "Organization", newName: "FooterForUnknownUser");
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            // Exact inverse of Up, so rolling back restores the old column name with its values
            // intact.
            migrationBuilder.RenameColumn(name: "FooterForUnknownUser", table: "Organization", newName: "PromocodeFooterTemplate");
        }

        /// <summary>
        /// Lists the whole model for this step, not only the renamed column. The ProductVersion
        /// annotation only records the tooling version string that wrote the description.
        /// </summary>
        protected override void BuildTargetModel(ModelBuilder modelBuilder)
        {
            modelBuilder
                .HasAnnotation("ProductVersion", "2.2.3-servicing-11111");

            // Entities are named by full type-name strings, so the description does not depend on
            // the classes keeping these members. Nullable value types such as int? map to nullable
            // columns, while plain DateTime, int, long, bool and decimal map to required ones.
            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.BadRequestStoredItem", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Data");

                    b.Property<string>("ErrorMessage");

                    b.Property<string>("ErrorName");

                    b.Property<int?>("ErrorStatusCode");

                    b.Property<string>("Operation");

                    b.Property<string>("OrderId");

                    b.Property<DateTime>("RequestTime");

                    b.HasKey("Id");

                    b.ToTable("BadRequests");
                });

            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.CheckinStoredItem", b =>
                {
                    // The string OrderId is the key itself, so at most one CheckinFacts row can
                    // exist for any OrderId value.
                    b.Property<string>("OrderId")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime>("Created");

                    b.HasKey("OrderId");

                    b.ToTable("CheckinFacts");
                });

            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.EpochStoredInfo", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<int>("EpochNum");

                    b.HasKey("Id");

                    b.ToTable("Epochs");
                });

            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.MetricStoredItem", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Json");

                    b.HasKey("Id");

                    b.ToTable("Metrics");
                });

            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.NotificationStoredItem", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Content");

                    b.Property<DateTime>("CreatedOn");

                    b.Property<string>("Message");

                    b.Property<int>("NotificationType");

                    b.Property<string>("OrderId");

                    b.Property<string>("UserData");

                    b.HasKey("Id");

                    b.ToTable("Notifications");
                });

            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.PromocodeStoredItem", b =>
                {
                    // Code is the primary key, so two Promocodes rows with the same code string
                    // cannot both be stored.
                    b.Property<string>("Code")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("OrderId");

                    b.Property<DateTime>("WhenExpireUtc");

                    b.HasKey("Code");

                    b.ToTable("Promocodes");
                });

            modelBuilder.Entity("Agents.Pos.Core.Dal.StoredItems.SendingRequestStoredItem", b =>
                {
                    b.Property<long>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<string>("Data");

                    b.Property<string>("Operation");

                    b.Property<string>("OrderId");

                    b.Property<DateTime>("RequestTime");

                    b.HasKey("Id");

                    b.ToTable("SendingRequest");
                });

            modelBuilder.Entity("Agents.Pos.Core.StoredItems.GuestStoredItem", b =>
                {
                    // Guests are keyed by the string LoginEntryId; Birthday and FullOrdersSum are
                    // nullable, while BonusBalance and both revision counters are required.
                    b.Property<string>("LoginEntryId")
                        .ValueGeneratedOnAdd();

                    b.Property<DateTime?>("Birthday");

                    b.Property<decimal>("BonusBalance");

                    b.Property<string>("CardNumber");

                    b.Property<string>("CardTrack");

                    b.Property<long>("Epoch");

                    b.Property<decimal?>("FullOrdersSum");

                    b.Property<int>("Gender");

                    b.Property<bool>("HasPhoto");

                    b.Property<bool>("IsRemoved");

                    b.Property<long>("LargeDataRevision");

                    b.Property<string>("Name");

                    b.Property<string>("PhoneHash");

                    b.Property<long>("SmallDataRevision");

                    b.Property<DateTime>("Updated");

                    b.HasKey("LoginEntryId");

                    b.ToTable("Guests");
                });

            modelBuilder.Entity("Agents.Pos.Core.StoredItems.OrderStoredItem", b =>
                {
                    b.Property<string>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<decimal>("BonusPaymentSumm");

                    b.Property<string>("CashState");

                    b.Property<string>("CheckinType");

                    b.Property<DateTime?>("CloseTime");

                    b.Property<DateTime?>("FinishTime");

                    b.Property<string>("GuestId");

                    b.Property<bool>("HasUpdates");

                    b.Property<bool>("IsLocalOnly");

                    b.Property<string>("OrganiationExternalId");

                    b.Property<string>("PaymentOperation");

                    b.Property<DateTime?>("PrechequeTime");

                    b.Property<string>("ProductLimits");

                    b.Property<string>("Promocode");

                    b.Property<decimal?>("SumForBonuses");

                    b.HasKey("Id");

                    // This index on GuestId backs the foreign key declared at the end of the
                    // method, so finding a guest's orders does not scan the whole Orders table.
                    b.HasIndex("GuestId");

                    b.ToTable("Orders");
                });

            modelBuilder.Entity("Agents.Pos.Core.StoredItems.OrganizationStoredItem", b =>
                {
                    b.Property<int>("Id")
                        .ValueGeneratedOnAdd();

                    b.Property<bool>("AllowLocalPayments");

                    b.Property<bool>("AllowPayWithBonusesOnCashDiscount");

                    b.Property<bool>("AllowPaymentWithoutPhoto");

                    b.Property<string>("AnonymousPrechequeFooterTemplate");

                    b.Property<string>("BonusPaymentFooterTemplate");

                    b.Property<string>("ExternalId");

                    b.Property<int>("GuestDataTtlSeconds");

                    b.Property<DateTime?>("LastFullSyncTimestamp");

                    b.Property<decimal>("MaximumBonusPercent");

                    b.Property<decimal>("MinimumCashPayment");

                    b.Property<decimal>("MinimumLocalPaymentBonusThreshold");

                    b.Property<int>("Mode");

                    b.Property<string>("Password");

                    // FooterForUnknownUser is the name Up gives the column; its string type
                    // matches the column being renamed.
                    b.Property<string>("FooterForUnknownUser");

                    b.HasKey("Id");


                    b.ToTable("Organization");
                });

            // A second Entity call for the same type adds to its configuration instead of
            // replacing it. Declaring the relationship after all entities means both ends already
            // exist in the model.
            modelBuilder.Entity("Agents.Pos.Core.StoredItems.OrderStoredItem", b =>
                {
                    // Each order points to at most one guest through GuestId, a guest may have
                    // many orders, and the guest side has no collection of them. GuestId is a
                    // nullable string, so an order can exist with no guest.
                    b.HasOne("Agents.Pos.Core.StoredItems.GuestStoredItem", "Guest")
                        .WithMany()
                        .HasForeignKey("GuestId");
                });
        }
    }
}
