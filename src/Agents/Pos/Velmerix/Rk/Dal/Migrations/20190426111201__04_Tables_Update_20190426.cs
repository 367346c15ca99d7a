/*
 * Adds a check_ins table to the rkpos schema, keyed by an autoincrementing id, with a required
 * numeric check_in_index and a required token of up to 50 characters. Rollback drops only the
 * table. The table has no column or key tied to orders or customers, so it can be applied or
 * reverted without touching them.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_04_Tables_Update_20190426")]
    public class _04_Tables_Update_20190426 : Migration
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration up [_04_Tables_Update_20190426]");

            migrationBuilder.EnsureSchema("rkpos");


            migrationBuilder.CreateTable(
                        name: "check_ins",
                        schema: "rkpos",
                        columns: table => new
                        {
                            Id = table.Column<long>(name: "id", nullable: false)
                            .Annotation("Sqlite:Autoincrement", true),
                            check_in_index = table.Column<long>(nullable: false),
                            token = table.Column<string>(maxLength: 50, nullable: false)
                          },
                        constraints: table =>
                        {
                            // The key is named check_ins_pk on id, following orders_pk and
                            // customers_pk.
                            table.PrimaryKey("check_ins_pk", columns => columns.Id);
                        });
        }
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_04_Tables_Update_20190426]");

            // The schema stays in place because _01_Tables creates it and drops it in its own
            // Down.
            migrationBuilder.DropTable("check_ins", "rkpos");
        }
    }
}
