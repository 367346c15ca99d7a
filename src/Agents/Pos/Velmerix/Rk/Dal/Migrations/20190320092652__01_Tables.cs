/*
 * Builds the first database layout for FcDataContext: the rkpos schema with an orders table and a
 * customers table, each keyed by an autoincrementing id. Rollback undoes that layout. EF Core
 * orders migrations by the ID in the Migration attribute, so the _01 prefix makes this run before
 * the later migrations that alter these tables.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using NLog;
using Agents.Pos.Velmerix.Rk.Bll.Model;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
    [DbContext(typeof(FcDataContext))]
    [Migration("_01_Tables")]
    public class _01_Tables : Migration
    {
        /// <summary>
        /// Logger named after this class, used to record which direction ran.
        /// </summary>
        private readonly ILogger logger = LogManager.GetCurrentClassLogger();

        protected override void Up(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration up [_01_Tables]");

            // Creates rkpos if it is absent, so both tables below have a schema to live in.
            migrationBuilder.EnsureSchema("rkpos");

            migrationBuilder.CreateTable(
              name: "orders",
              schema: "rkpos",
              columns: table => new
              {
                  Id = table.Column<long>(name: "id", nullable: false)
                      .Annotation("Sqlite:Autoincrement", true),
                  guid = table.Column<string>(maxLength: 50, nullable: false),
                  number = table.Column<string>(maxLength: 100, nullable: true),
                  state = table.Column<ChequeStateEnum>(nullable: false)
                  },
              constraints: table =>
              {
                  // The anonymous type's Id property maps to the column named "id", so the key
                  // lands on that column.
                  table.PrimaryKey("orders_pk", columns => columns.Id);
              });

            migrationBuilder.CreateTable(
              name: "customers",
              schema: "rkpos",
              columns: table => new
              {
                  Id = table.Column<long>(name: "id", nullable: false)
                      .Annotation("Sqlite:Autoincrement", true),
                  card_number = table.Column<long>(nullable: false),
                  credential = table.Column<string>(maxLength: 50, nullable: false),
                  record_date = table.Column<DateTimeOffset>(nullable: false),
                  full_name = table.Column<string>(maxLength: 100, nullable: true),
                  hash = table.Column<int?>(nullable: true),
                  photo_url = table.Column<string>(maxLength: 1024, nullable: true),
              },
              constraints: table =>
              {
                  table.PrimaryKey("customers_pk", columns => columns.Id);
              });
        }

        protected override void Down(MigrationBuilder migrationBuilder)
        {
            logger.Info("Migration down [_01_Tables]");

            // The tables are dropped before the schema, since the schema created in Up must be
            // empty to be removed. The two tables share no key, so their order between them does
            // not matter.
            migrationBuilder.DropTable("customers", "rkpos");
            migrationBuilder.DropTable("orders", "rkpos");
            migrationBuilder.DropSchema("rkpos");
        }
    }
}
