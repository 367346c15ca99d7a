/*
 * Schema migration that creates the payments table in the rkpos schema. Each row ties an order
 * guid and a wallet code to an amount, with an optional fr_code. Up creates the table and Down
 * drops it, so the two must stay mirror images.
 */
namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;
	using NLog;
	using Agents.Pos.Velmerix.Rk.Bll;

	/// <summary>
	/// These attributes bind this step to FcDataContext and give it the id that EF Core uses to
	/// order and record applied migrations.
	/// </summary>
	[DbContext(typeof(FcDataContext))]
	[Migration("_10_Tables_Update_20190629")]
	public class _10_Tables_Update_20190629 : Migration
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();

		protected override void Up(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration up [_10_Tables_Update_20190629]");

			migrationBuilder.EnsureSchema("rkpos");

			migrationBuilder.CreateTable(
				"payments",
				table => new
				{
					Id = table.Column<long>(name: "id", nullable: false)
						.Annotation("Sqlite:Autoincrement", true),
					order_guid = table.Column<string>(maxLength: 50, nullable: false),
					wallet_code = table.Column<string>(maxLength: 50, nullable: false),
					amount = table.Column<decimal>(nullable: false,
						defaultValue: 0),
					fr_code = table.Column<string>(maxLength: 50, nullable: true)
				},
				"rkpos",
				table =>
				{
					// The primary key covers only the autoincrementing id, so one order_guid may
					// appear on several payment rows.
					table.PrimaryKey("payments_pk", columns => columns.Id);
				});
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration down [_10_Tables_Update_20190629]");

			migrationBuilder.DropTable(
				"payments",
				"rkpos");
		}
	}
}
