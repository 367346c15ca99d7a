/*
 * Migration that adds a nullable cheque_guid column, up to 50 characters, to rkpos.payments, the
 * table created by the _10 step; Down removes it again.
 */
namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;
	using NLog;
	using Agents.Pos.Velmerix.Rk.Bll;

	[DbContext(typeof(FcDataContext))]
	[Migration("_11_Tables_Update_20190708")]
	public class _11_Tables_Update_20190708 : Migration
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();

		protected override void Up(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration up [_11_Tables_Update_20190708]");

			migrationBuilder.EnsureSchema("rkpos");

			// The column is nullable, so rows already in payments need no value when it appears.
			migrationBuilder.AddColumn<string>(
				"cheque_guid",
				"payments",
				maxLength: 50,
				nullable: true,
				schema: "rkpos"
				);
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration down [_11_Tables_Update_20190708]");

			// This drops exactly the column that Up added.
			migrationBuilder.DropColumn(
				"cheque_guid",
				"payments",
				schema: "rkpos");
		}
	}
}
