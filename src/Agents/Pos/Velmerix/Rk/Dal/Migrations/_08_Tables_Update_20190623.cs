/*
 * Defines an Entity Framework Core migration that creates the rkpos.order_positions table on
 * upgrade and drops it on downgrade. The attributes tie it to FcDataContext and give it the
 * identifier EF Core uses to order and record applied migrations, so the "_08_" prefix sorts it
 * before "_09_". Up and Down each write one info log line before they change the schema.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_08_Tables_Update_20190623")]
    public class _08_Tables_Update_20190623 : Migration
    {
        /// <summary>
        /// Logger named after this class, used only to trace which direction of the migration ran.
        /// </summary>
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {

            logger.Info("Migration up [_08_Tables_Update_20190623]");

            migrationBuilder.EnsureSchema(
                name: "rkpos");

            // The id column is a non-null long key, and the Sqlite:Autoincrement annotation takes
            // effect only when the SQLite provider builds the table. The two checked flags default
            // to false, so inserts that omit them still satisfy NOT NULL. Price and the discount
            // and charge amounts may stay null, while quantity and amount must always be supplied.
            migrationBuilder.CreateTable(
                name: "order_positions",
                schema: "rkpos",
                columns: table => new
                {
                    id = table.Column<long>(nullable: false)
                        .Annotation("Sqlite:Autoincrement", true),
                    precheque_checked = table.Column<bool>(nullable: false, defaultValue: false),
                    cheque_checked = table.Column<bool>(nullable: false, defaultValue: false),
                    order_guid = table.Column<string>(maxLength: 50, nullable: false),
                    precheque_guid = table.Column<string>(maxLength: 50, nullable: true),
                    cheque_guid = table.Column<string>(maxLength: 50, nullable: true),
                    price = table.Column<decimal?>(nullable: true),
                    quantity = table.Column<decimal>(nullable: false),
                    amount = table.Column<decimal>(nullable: false),
                    uni = table.Column<int>(nullable: false),
                    guid = table.Column<string>(maxLength: 50, nullable: true),
                    fr_guid = table.Column<string>(maxLength: 50, nullable: true),
                    product_code = table.Column<string>(maxLength: 50, nullable: true),
                    product_name = table.Column<string>(maxLength: 100, nullable: true),
                    product_category = table.Column<string>(maxLength: 100, nullable: true),
                    after_discount_amount = table.Column<decimal?>(nullable: true),
                    discount_amount = table.Column<decimal?>(nullable: true),
                    extra_charge_amount = table.Column<decimal?>(nullable: true)
                },
                constraints: table =>
                {
                    table.PrimaryKey("order_positions_pk", x => x.id);
                });

        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_08_Tables_Update_20190623]");

            // Dropping the table also removes every position row stored in it.
            migrationBuilder.DropTable(
                name: "order_positions",
                schema: "rkpos");
        }
    }
}
