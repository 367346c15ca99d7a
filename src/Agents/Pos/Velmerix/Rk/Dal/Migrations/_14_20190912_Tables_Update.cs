/*
 * Migration that creates rkpos.push_discount_tasks, where each row holds a required order guid and
 * a discount amount; Down drops the table.
 */
namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;
	using NLog;
	using Agents.Pos.Velmerix.Rk.Bll;

	[DbContext(typeof(FcDataContext))]
	[Migration("_14_Tables_Update_20190912")]
	public class _14_Tables_Update_20190912 : Migration
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();
		
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration up [_14_Tables_Update_20190912]");

			migrationBuilder.EnsureSchema("rkpos");

			// Each row gets an autoincrementing id. An insert must supply order_guid, while
			// discount_amount defaults to 0 when the insert omits it.
			migrationBuilder.CreateTable(
				"push_discount_tasks",
				table => new
				{
					Id = table.Column<long>(name: "id", nullable: false)
						.Annotation("Sqlite:Autoincrement", true),
					order_guid = table.Column<string>(maxLength: 50, nullable: false),
					discount_amount = table.Column<decimal>(nullable: false, defaultValue: 0m),
				},
				"rkpos",
				table =>
				{
					// The primary key covers only id, so several tasks may share one order_guid.
					table.PrimaryKey("push_discount_tasks_pk", columns => columns.Id);
				});
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration down [_14_Tables_Update_20190912]");

			migrationBuilder.DropTable(
				"push_discount_tasks",
				"rkpos");
		}
	}
}
