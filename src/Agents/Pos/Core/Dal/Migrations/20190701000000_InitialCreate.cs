using System;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;

namespace Agents.Pos.Core.Dal.Migrations
{
    /// <summary>
    /// Creates the tables in the shape promocodeFooterTemplateRename and the later migrations start from.
    /// </summary>
    [DbContext(typeof(PosDataContext))]
    [Migration("20190701000000_InitialCreate")]
    public class InitialCreate : Migration
    {
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.CreateTable(
                name: "BadRequests",
                columns: table => new
                {
                    Id = table.Column<long>(nullable: false).Annotation("Sqlite:Autoincrement", true),
                    Data = table.Column<string>(nullable: true),
                    ErrorMessage = table.Column<string>(nullable: true),
                    ErrorName = table.Column<string>(nullable: true),
                    ErrorStatusCode = table.Column<int>(nullable: true),
                    Operation = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true),
                    RequestTime = table.Column<DateTime>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_BadRequests", x => x.Id));

            migrationBuilder.CreateTable(
                name: "CheckinFacts",
                columns: table => new
                {
                    OrderId = table.Column<string>(nullable: false),
                    Created = table.Column<DateTime>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_CheckinFacts", x => x.OrderId));

            migrationBuilder.CreateTable(
                name: "Epochs",
                columns: table => new
                {
                    Id = table.Column<long>(nullable: false).Annotation("Sqlite:Autoincrement", true),
                    EpochNum = table.Column<int>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_Epochs", x => x.Id));

            migrationBuilder.CreateTable(
                name: "Metrics",
                columns: table => new
                {
                    Id = table.Column<long>(nullable: false).Annotation("Sqlite:Autoincrement", true),
                    Json = table.Column<string>(nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_Metrics", x => x.Id));

            migrationBuilder.CreateTable(
                name: "Notifications",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    Content = table.Column<string>(nullable: true),
                    CreatedOn = table.Column<DateTime>(nullable: false),
                    Message = table.Column<string>(nullable: true),
                    NotificationType = table.Column<int>(nullable: false),
                    OrderId = table.Column<string>(nullable: true),
                    UserData = table.Column<string>(nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_Notifications", x => x.Id));

            migrationBuilder.CreateTable(
                name: "Promocodes",
                columns: table => new
                {
                    Code = table.Column<string>(nullable: false),
                    OrderId = table.Column<string>(nullable: true),
                    WhenExpireUtc = table.Column<DateTime>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_Promocodes", x => x.Code));

            migrationBuilder.CreateTable(
                name: "SendingRequest",
                columns: table => new
                {
                    Id = table.Column<long>(nullable: false).Annotation("Sqlite:Autoincrement", true),
                    Data = table.Column<string>(nullable: true),
                    Operation = table.Column<string>(nullable: true),
                    OrderId = table.Column<string>(nullable: true),
                    RequestTime = table.Column<DateTime>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_SendingRequest", x => x.Id));

            migrationBuilder.CreateTable(
                name: "Guests",
                columns: table => new
                {
                    LoginEntryId = table.Column<string>(nullable: false),
                    Birthday = table.Column<DateTime>(nullable: true),
                    BonusBalance = table.Column<decimal>(nullable: false),
                    CardNumber = table.Column<string>(nullable: true),
                    CardTrack = table.Column<string>(nullable: true),
                    Epoch = table.Column<long>(nullable: false),
                    FullOrdersSum = table.Column<decimal>(nullable: true),
                    Gender = table.Column<int>(nullable: false),
                    HasPhoto = table.Column<bool>(nullable: false),
                    IsRemoved = table.Column<bool>(nullable: false),
                    LargeDataRevision = table.Column<long>(nullable: false),
                    Name = table.Column<string>(nullable: true),
                    PhoneHash = table.Column<string>(nullable: true),
                    SmallDataRevision = table.Column<long>(nullable: false),
                    Updated = table.Column<DateTime>(nullable: false)
                },
                constraints: table => table.PrimaryKey("PK_Guests", x => x.LoginEntryId));

            migrationBuilder.CreateTable(
                name: "Orders",
                columns: table => new
                {
                    Id = table.Column<string>(nullable: false),
                    BonusPaymentSumm = table.Column<decimal>(nullable: false),
                    CashState = table.Column<string>(nullable: true),
                    CheckinType = table.Column<string>(nullable: true),
                    CloseTime = table.Column<DateTime>(nullable: true),
                    FinishTime = table.Column<DateTime>(nullable: true),
                    GuestId = table.Column<string>(nullable: true),
                    HasUpdates = table.Column<bool>(nullable: false),
                    IsLocalOnly = table.Column<bool>(nullable: false),
                    OrganiationExternalId = table.Column<string>(nullable: true),
                    PaymentOperation = table.Column<string>(nullable: true),
                    PrechequeTime = table.Column<DateTime>(nullable: true),
                    ProductLimits = table.Column<string>(nullable: true),
                    Promocode = table.Column<string>(nullable: true),
                    SumForBonuses = table.Column<decimal>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("PK_Orders", x => x.Id);
                    table.ForeignKey(
                        name: "FK_Orders_Guests_GuestId",
                        column: x => x.GuestId,
                        principalTable: "Guests",
                        principalColumn: "LoginEntryId",
                        onDelete: ReferentialAction.Restrict);
                });

            migrationBuilder.CreateIndex(
                name: "IX_Orders_GuestId",
                table: "Orders",
                column: "GuestId");

            migrationBuilder.CreateTable(
                name: "Organization",
                columns: table => new
                {
                    Id = table.Column<int>(nullable: false).Annotation("Sqlite:Autoincrement", true),
                    AllowLocalPayments = table.Column<bool>(nullable: false),
                    AllowPayWithBonusesOnCashDiscount = table.Column<bool>(nullable: false),
                    AllowPaymentWithoutPhoto = table.Column<bool>(nullable: false),
                    AnonymousPrechequeFooterTemplate = table.Column<string>(nullable: true),
                    BonusPaymentFooterTemplate = table.Column<string>(nullable: true),
                    ExternalId = table.Column<string>(nullable: true),
                    GuestDataTtlSeconds = table.Column<int>(nullable: false),
                    LastFullSyncTimestamp = table.Column<DateTime>(nullable: true),
                    MaximumBonusPercent = table.Column<decimal>(nullable: false),
                    MinimumCashPayment = table.Column<decimal>(nullable: false),
                    MinimumLocalPaymentBonusThreshold = table.Column<decimal>(nullable: false),
                    Mode = table.Column<int>(nullable: false),
                    Password = table.Column<string>(nullable: true),
                    PromocodeFooterTemplate = table.Column<string>(nullable: true)
                },
                constraints: table => table.PrimaryKey("PK_Organization", x => x.Id));
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            migrationBuilder.DropTable(name: "Orders");
            migrationBuilder.DropTable(name: "Guests");
            migrationBuilder.DropTable(name: "Organization");
            migrationBuilder.DropTable(name: "BadRequests");
            migrationBuilder.DropTable(name: "CheckinFacts");
            migrationBuilder.DropTable(name: "Epochs");
            migrationBuilder.DropTable(name: "Metrics");
            migrationBuilder.DropTable(name: "Notifications");
            migrationBuilder.DropTable(name: "Promocodes");
            migrationBuilder.DropTable(name: "SendingRequest");
        }
    }
}
