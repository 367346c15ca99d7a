/*
 * Adds three nullable text columns to rkpos.orders, named order_xml, order_json and limits_json,
 * and drops the same three on rollback. They have no maxLength, so the provider picks its default
 * unbounded string type, unlike the 50- and 100-character columns from _01_Tables. Down removes
 * only this migration's own columns, so reverting leaves check_guid from _02 in place.
 */
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_03_Tables_Update_20190325")]
    public class _03_Tables_Update_20190325 : Migration
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration up [_03_Tables_Update_20190325]");
            migrationBuilder.EnsureSchema("rkpos");

            // The column is nullable so it can be added to a table that already holds rows.
            migrationBuilder.AddColumn<string>(
               name: "order_xml",
               table: "orders",
               schema: "rkpos",
               nullable: true);


            migrationBuilder.AddColumn<string>(
                name: "order_json",
                table: "orders",
                schema: "rkpos",
                nullable: true);

            migrationBuilder.AddColumn<string>(
                name: "limits_json",
                table: "orders",
                schema: "rkpos",
                nullable: true);

        }
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_03_Tables_Update_20190325]");

            // The columns are dropped in the order Up added them. None depends on another, so the
            // order is not required.
            migrationBuilder.DropColumn(
               name: "order_xml",
               table: "orders",
               schema: "rkpos");

            migrationBuilder.DropColumn(
               name: "order_json",
               table: "orders",
               schema: "rkpos");

            migrationBuilder.DropColumn(
                name: "limits_json",
                table: "orders",
                schema: "rkpos");
        }
    }
}
