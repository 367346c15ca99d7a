/*
 * Defines an Entity Framework Core migration for FcDataContext that extends the existing
 * rkpos.orders table with five optional columns and removes them again on downgrade. Up and Down
 * each log their direction and then issue one schema operation per column. Down drops the same
 * five names that Up adds.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore;
using NLog;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_09_Tables_Update_20190627")]
    public class _09_Tables_Update_20190627 : Migration
    {
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {

            logger.Info("Migration up [_09_Tables_Update_20190627]");
            
            migrationBuilder.EnsureSchema(
                name: "rkpos");
            
            // Every added column is nullable and has no default, so rows already in orders take
            // null and the change needs no values for them. The orders table must already exist
            // when this runs.
            migrationBuilder.AddColumn<string>(
                name: "cashier_name", table: "orders", 
                schema: "rkpos",
                maxLength: 100, 
                nullable: true);
            
            migrationBuilder.AddColumn<int?>(
                name: "guest_count", table: "orders", 
                schema: "rkpos",
                nullable: true);
            
            migrationBuilder.AddColumn<string>(
                name: "table_number", table: "orders", 
                schema: "rkpos",
                maxLength: 50, 
                nullable: true);
            
            // open_time is stored as text of up to 50 characters rather than as a date type, so
            // the database keeps whatever string is written and performs no date check.
            migrationBuilder.AddColumn<string>(
                name: "open_time", table: "orders", 
                schema: "rkpos",
                maxLength: 50, 
                nullable: true);
            
            migrationBuilder.AddColumn<int?>(
                name: "fiscal_cheque_number", table: "orders", 
                schema: "rkpos",
                nullable: true);
        }
        
        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_09_Tables_Update_20190627]");
            // Each drop discards the values held in that column, so going back down loses that
            // order data.
            migrationBuilder.DropColumn(
                name: "cashier_name", 
                table: "orders",
                schema: "rkpos");
            
            migrationBuilder.DropColumn(
                name: "guest_count", 
                table: "orders",
                schema: "rkpos");
            
            migrationBuilder.DropColumn(
                name: "table_number", 
                table: "orders",
                schema: "rkpos");
            
            migrationBuilder.DropColumn(
                name: "open_time", 
                table: "orders",
                schema: "rkpos");
            
            migrationBuilder.DropColumn(
                name: "fiscal_cheque_number", 
                table: "orders",
                schema: "rkpos");
        }
    }
}
