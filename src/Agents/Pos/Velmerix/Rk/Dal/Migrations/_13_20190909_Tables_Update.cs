/*
 * Migration that adds two nullable columns to rkpos.customers: magic_code, text of up to 256
 * characters, and need_checkin_flag, an integer. Down drops both.
 */
namespace Agents.Pos.Velmerix.Rk.Dal.Migrations
{
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Migrations;
	using NLog;
	using Agents.Pos.Velmerix.Rk.Bll;

	[DbContext(typeof(FcDataContext))]
	[Migration("_13_Tables_Update_20190909")]
	public class _13_Tables_Update_20190909 : Migration
	{
		private readonly ILogger logger = LogManager.GetCurrentClassLogger();

		protected override void Up(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration up [_13_Tables_Update_20190909]");

			migrationBuilder.EnsureSchema("rkpos");

			// This column allows 256 characters, wider than the 50-character guid columns
			// elsewhere in rkpos.
			migrationBuilder.AddColumn<string>(
				"magic_code",
				"customers",
				maxLength: 256,
				nullable: true,
				schema: "rkpos"
			);

			// It is stored as a nullable int, so existing rows read null rather than 0 until a
			// value is written.
			migrationBuilder.AddColumn<int>(
				"need_checkin_flag",
				"customers",
				nullable: true,
				schema: "rkpos"
			);
		}

		protected override void Down(MigrationBuilder migrationBuilder)
		{
			logger.Info("Migration down [_13_Tables_Update_20190909]");

			migrationBuilder.DropColumn(
				"magic_code",
				"customers",
				schema: "rkpos");

			migrationBuilder.DropColumn(
				"need_checkin_flag",
				"customers",
				schema: "rkpos");
		}
	}
}
