/*
 * Adds a nullable check_guid text column of up to 50 characters to rkpos.orders and drops it again
 * on rollback. It relies on _01_Tables having created the table.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_02_Tables_Update_20190324")]
    public class _02_Tables_Update_20190324 : Migration
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration up [_02_Tables_Update_20190324]");
            // Repeats the schema check, which does nothing when rkpos already exists.
            migrationBuilder.EnsureSchema("rkpos");

            // The column is nullable, so rows already in orders get null instead of needing a
            // default value.
            migrationBuilder.AddColumn<string>(
               name: "check_guid",
               table: "orders",
               schema: "rkpos",
               maxLength: 50,
               nullable: true);
        }
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_02_Tables_Update_20190324]");

            migrationBuilder.DropColumn(
               name: "check_guid",
               table: "orders",
               schema: "rkpos");
        }
    }
}
