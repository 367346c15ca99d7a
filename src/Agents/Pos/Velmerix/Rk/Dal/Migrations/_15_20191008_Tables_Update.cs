/*
 * Migration that adds a nullable boolean anonymous_ma_flag column to rkpos.customers; Down drops
 * it again.
 */
namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;
	using NLog;
	using Agents.Pos.Velmerix.Rk.Bll;

	[DbContext(typeof(FcDataContext))]
	[Migration("_15_Tables_Update_20191008")]
	public class _15_Tables_Update_20191008 : Migration
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();

		/// <summary>
		/// Up and Down each log their direction and the migration name before changing the schema.
		/// </summary>
		protected override void Up(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration up [_15_Tables_Update_20191008]");

			migrationBuilder.EnsureSchema("rkpos");

			// The column is nullable, so customer rows that already exist hold null rather than a
			// default of false.
			migrationBuilder.AddColumn<bool>(
				"anonymous_ma_flag",
				"customers",
				nullable: true,
				schema: "rkpos"
			);
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration down [_15_Tables_Update_20191008]");

			migrationBuilder.DropColumn(
				"anonymous_ma_flag",
				"customers",
				schema: "rkpos");
		}
	}
}
