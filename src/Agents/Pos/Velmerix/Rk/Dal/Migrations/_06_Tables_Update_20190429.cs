/*
 * Creates the price_limits table in the rkpos schema on upgrade and drops it on downgrade, logging
 * each direction through NLog. The DbContext attribute binds the migration to FcDataContext, and
 * its id, taken from the class name, is what EF Core records as applied and sorts to order
 * migrations.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration(nameof(_06_Tables_Update_20190429))]
    public class _06_Tables_Update_20190429 : Migration
    {
        readonly ILogger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Runs EnsureSchema before CreateTable so the table has its rkpos schema to go into, and
        /// object_id and min_price are the only required columns besides the key.
        /// </summary>
        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info($"Migration up [{nameof(_06_Tables_Update_20190429)}]");

            // EnsureSchema operation
            migrationBuilder.EnsureSchema(
                "rkpos");

            // CreateTable operation
            migrationBuilder.CreateTable(
                "price_limits",
                table => new
                {
                    Id = table.Column<long>(name: "id", nullable: false).Annotation("Sqlite:Autoincrement", true),
                    object_id = table.Column<string>(name: "object_id", maxLength: 50, nullable: false),
                    guid = table.Column<string>(name: "guid", maxLength: 50, nullable: true),
                    price_type = table.Column<string>(name: "price_type", maxLength: 50, nullable: true),
                    species = table.Column<string>(name: "species", maxLength: 50, nullable: true),
                    modifiers = table.Column<string>(name: "modifiers", maxLength: 1024, nullable: true),
                    min_price = table.Column<decimal>(name: "min_price", nullable: false),
                    max_price = table.Column<decimal>(name: "max_price", nullable: true)
                },
                schema: "rkpos",
                constraints: table =>
                {
                    // The primary key is named price_limits_pk over id, which the Sqlite
                    // annotation makes autoincrement, so inserts can omit it.
                    table.PrimaryKey("price_limits_pk", x => x.Id);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info($"Migration down [{nameof(_06_Tables_Update_20190429)}]");

            // Down removes only the table and leaves the rkpos schema in place, because other
            // tables such as settings may also live there.
            migrationBuilder.DropTable(
                "price_limits",
                "rkpos");
        }
    }
}
