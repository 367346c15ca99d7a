/*
 * Migration that adds a nullable order_guid to rkpos.customers and creates
 * rkpos.order_fiscal_cheques. That table links an order guid to a fiscal order guid and a fiscal
 * cheque guid, with an optional fr_code. Down undoes both changes, dropping the column first and
 * then the table.
 */
namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;
	using NLog;
	using Agents.Pos.Velmerix.Rk.Bll;

	[DbContext(typeof(FcDataContext))]
	[Migration("_12_Tables_Update_20190714")]
	public class _12_Tables_Update_20190714 : Migration
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();

		protected override void Up(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration up [_12_Tables_Update_20190714]");

			migrationBuilder.EnsureSchema("rkpos");

			// The column is nullable so that customer rows which already exist take no value.
			migrationBuilder.AddColumn<string>(
				"order_guid",
				"customers",
				maxLength: 50,
				nullable: true,
				schema: "rkpos"
			);

			migrationBuilder.CreateTable(
				"order_fiscal_cheques",
				table => new
				{
					Id = table.Column<long>(name: "id", nullable: false)
						.Annotation("Sqlite:Autoincrement", true),
					order_guid = table.Column<string>(maxLength: 50, nullable: true),
					fiscal_order_guid = table.Column<string>(maxLength: 50, nullable: false),
					fiscal_cheque_guid = table.Column<string>(maxLength: 50, nullable: false),
					fr_code = table.Column<string>(maxLength: 50, nullable: true)
				},
				"rkpos",
				table =>
				{
					// The table is keyed only on the autoincrementing id, so nothing here stops
					// two rows from holding the same guids.
					table.PrimaryKey("order_fiscal_cheques_pk", columns => columns.Id);
				});
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration down [_12_Tables_Update_20190714]");

			migrationBuilder.DropColumn(
				"order_guid",
				"customers",
				schema: "rkpos");

			migrationBuilder.DropTable(
				"order_fiscal_cheques",
				"rkpos");
		}
	}
}
