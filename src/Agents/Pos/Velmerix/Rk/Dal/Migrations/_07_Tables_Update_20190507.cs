/*
 * Adds a settings table of required name and optional value strings to the rkpos schema, with Down
 * dropping it again. The migration id is the class name, so it sorts after the price_limits
 * migration and runs after it.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration(nameof(_07_Tables_Update_20190507))]
    public class _07_Tables_Update_20190507 : Migration
    {
        readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info($"Migration up [{nameof(_07_Tables_Update_20190507)}]");

            // EnsureSchema operation
            migrationBuilder.EnsureSchema(
                "rkpos");

            // CreateTable operation
            migrationBuilder.CreateTable("settings", table => new
            {
                Id = table.Column<long>(name: "id", nullable: false).Annotation("Sqlite:Autoincrement", true),
                name = table.Column<string>(name: "name", maxLength: 50, nullable: false),
                value = table.Column<string>(name: "value", maxLength: 1024, nullable: true),
            },
                schema: "rkpos",
                constraints: table =>
                {
                    // Keys on the autoincrement id, not on name, so nothing in this table stops
                    // two rows from having the same name.
                    table.PrimaryKey("settings_pk", x => x.Id);
                });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info($"Migration down [{nameof(_07_Tables_Update_20190507)}]");

            // Drops only settings and leaves the schema, which still holds price_limits.
            migrationBuilder.DropTable(
                "settings",
                "rkpos");
        }
    }
}
