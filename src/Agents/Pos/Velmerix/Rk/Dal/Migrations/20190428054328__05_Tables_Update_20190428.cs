/*
 * Adds a nullable record_date column to the check_ins table from _04 and drops it on rollback.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_05_Tables_Update_20190428")]
    public class _05_Tables_Update_20190428 : Migration
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration up [_05_Tables_Update_20190428]");
            migrationBuilder.EnsureSchema("rkpos");

            // Here the column is a string, while customers.record_date is a DateTimeOffset, so
            // readers of check_ins get the value as text. It is nullable because rows written
            // before this migration have no value for it.
            migrationBuilder.AddColumn<string>(
               name: "record_date",
               table: "check_ins",
               schema: "rkpos",
               nullable: true);

        }
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_05_Tables_Update_20190428]");

            migrationBuilder.DropColumn(
              name: "record_date",
              table: "check_ins",
              schema: "rkpos");
        }
    }
}
